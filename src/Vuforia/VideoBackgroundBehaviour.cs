/*
 * Subclass of VideoBackgroundAbstractBehaviour with no members; RequireComponent makes Unity add a
 * Camera alongside it.
 */
using UnityEngine;

namespace Vuforia
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class VideoBackgroundBehaviour : VideoBackgroundAbstractBehaviour
    {
    }
}
