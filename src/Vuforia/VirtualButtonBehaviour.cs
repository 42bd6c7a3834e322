/*
 * Subclass of VirtualButtonAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
    {
    }
}
