/*
 * Subclass of TextRecoAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class TextRecoBehaviour : TextRecoAbstractBehaviour
    {
    }
}
