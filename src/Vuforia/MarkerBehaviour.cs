/*
 * Subclass of MarkerAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class MarkerBehaviour : MarkerAbstractBehaviour
    {
    }
}
