/*
 * Subclass of MultiTargetAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class MultiTargetBehaviour : MultiTargetAbstractBehaviour
    {
    }
}
