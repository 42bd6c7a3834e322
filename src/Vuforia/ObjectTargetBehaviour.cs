/*
 * Subclass of ObjectTargetAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class ObjectTargetBehaviour : ObjectTargetAbstractBehaviour
    {
    }
}
