/*
 * Subclass of SurfaceAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class SurfaceBehaviour : SurfaceAbstractBehaviour
    {
    }
}
