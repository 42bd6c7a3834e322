/*
 * Subclass of ReconstructionAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class ReconstructionBehaviour : ReconstructionAbstractBehaviour
    {
    }
}
