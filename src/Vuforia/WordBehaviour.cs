/*
 * Subclass of WordAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class WordBehaviour : WordAbstractBehaviour
    {
    }
}
