/*
 * Subclass of VideoTextureRendererAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class VideoTextureRenderer : VideoTextureRendererAbstractBehaviour
    {
    }
}
