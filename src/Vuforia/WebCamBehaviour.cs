/*
 * Subclass of WebCamAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class WebCamBehaviour : WebCamAbstractBehaviour
    {
    }
}
