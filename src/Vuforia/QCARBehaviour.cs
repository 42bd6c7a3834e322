/*
 * In Awake, picks a unity player implementation by platform: Android, iPhone, editor play mode, or
 * otherwise the null implementation, and passes it to SetUnityPlayerImplementation. It then adds a
 * ComponentFactoryStarterBehaviour, whose own Awake installs the behaviour component factory.
 */
using UnityEngine;

namespace Vuforia
{
    /// ----------------------------------------------------------------------------
    /// <summary>
    /// ARのメイン国オブジェクト。
    /// MonoBehaviourを継承しているためGameObjectにアタッチする
    /// </summary>
    public class QCARBehaviour : QCARAbstractBehaviour
    {
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// プラットフォームによって挙動が変わる。
        /// </summary>
        protected void Awake()
        {
            // This starting value is replaced in every branch below, so it only gives the variable
            // a definite value.
            Vuforia.IUnityPlayer unityPlayerImpl = new Vuforia.NullUnityPlayer();
			if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
            	unityPlayerImpl = new Vuforia.AndroidUnityPlayer();
			}else if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer){
				unityPlayerImpl = new Vuforia.IOSUnityPlayer();
			}else if (QCARRuntimeUtilities.IsPlayMode()) // Play mode in editor
            {
            	unityPlayerImpl = new Vuforia.PlayModeUnityPlayer();
			}else{
				unityPlayerImpl = new Vuforia.NullUnityPlayer();
			}

            SetUnityPlayerImplementation(unityPlayerImpl);

			// Adding the component after the player is set keeps that order, since Unity runs a
			// new component's Awake during AddComponent when the object is active.
			gameObject.AddComponent<ComponentFactoryStarterBehaviour>();
        }
    }
}
