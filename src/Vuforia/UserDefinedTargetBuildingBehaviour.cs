/*
 * Subclass of UserDefinedTargetBuildingAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
    {
    }
}
