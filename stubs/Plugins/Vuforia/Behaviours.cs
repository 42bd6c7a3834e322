// Stand-in for the Vuforia plug-in (not the plug-in itself): the *AbstractBehaviour bases the scene components derive from; a device here has no tracking, so they hold no logic.
using UnityEngine;

namespace Vuforia
{
    public abstract class QCARAbstractBehaviour : MonoBehaviour
    {
        internal static QCARAbstractBehaviour Last;
        public QCARAbstractBehaviour() { Last = this; }
        // The player the platform check chose (read by tests; Vuforia keeps it internally).
        public IUnityPlayer UnityPlayer { get; private set; }
        public void SetUnityPlayerImplementation(IUnityPlayer implementation) { UnityPlayer = implementation; }
    }
    public abstract class MaskOutAbstractBehaviour : MonoBehaviour { public Material maskMaterial; }
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }
    public abstract class KeepAliveAbstractBehaviour : MonoBehaviour { }
    public abstract class ReconstructionAbstractBehaviour : MonoBehaviour { }
    public abstract class SmartTerrainTrackerAbstractBehaviour : MonoBehaviour { }
    public abstract class TextRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class TurnOffAbstractBehaviour : MonoBehaviour { }
    public abstract class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour { }
    public abstract class VideoBackgroundAbstractBehaviour : MonoBehaviour { }
    public abstract class VideoTextureRendererAbstractBehaviour : MonoBehaviour { }
    public abstract class VirtualButtonAbstractBehaviour : MonoBehaviour { }
    public abstract class WebCamAbstractBehaviour : MonoBehaviour { }
    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class MarkerAbstractBehaviour : TrackableBehaviour { }
    public abstract class MultiTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class ObjectTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class PropAbstractBehaviour : TrackableBehaviour { }
    public abstract class ReconstructionFromTargetAbstractBehaviour : MonoBehaviour { }
    public abstract class SurfaceAbstractBehaviour : TrackableBehaviour { }
    public abstract class WordAbstractBehaviour : TrackableBehaviour { }
    /// <summary>
    /// This class is empty here, so it draws nothing, while in Vuforia it renders the wireframe of
    /// its object's mesh.
    /// </summary>
    public class WireframeBehaviour : MonoBehaviour { }
}
