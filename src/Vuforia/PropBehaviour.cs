/*
 * Subclass of PropAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class PropBehaviour : PropAbstractBehaviour
    {
    }
}
