// Stand-in for the Vuforia plug-in (not the plug-in itself): runtime checks, the unity players and the component factory.
using System;

namespace Vuforia
{
    public static class QCARRuntimeUtilities
    {
        // Enabled while the scene holds an enabled QCARBehaviour (the AR camera).
        public static bool IsQCAREnabled()
        {
            var q = QCARAbstractBehaviour.Last;
            return q != null && q.enabled;
        }
        // No editor here: never play mode.
        public static bool IsPlayMode() { return false; }
    }

    public interface IUnityPlayer { }
    public class NullUnityPlayer : IUnityPlayer { }
    public class AndroidUnityPlayer : IUnityPlayer { }
    public class IOSUnityPlayer : IUnityPlayer { }
    public class PlayModeUnityPlayer : IUnityPlayer { }

    public class BehaviourComponentFactory
    {
        public static BehaviourComponentFactory Instance { get; set; }
    }
    public class VuforiaBehaviourComponentFactory : BehaviourComponentFactory { }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactorySetter : Attribute { }
}
