/*
 * Subclass of ReconstructionFromTargetAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class ReconstructionFromTargetBehaviour : ReconstructionFromTargetAbstractBehaviour
    {
    }
}
