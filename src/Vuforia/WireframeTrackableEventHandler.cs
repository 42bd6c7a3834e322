/*
 * Registers with the TrackableBehaviour on the same object at Start, then on each tracking status
 * change turns all Renderer, Collider and WireframeBehaviour components in this object and its
 * children on or off together. DETECTED and TRACKED count as found and every other status counts
 * as lost. Each change is logged with the trackable's name.
 */
using UnityEngine;

namespace Vuforia
{
    public class WireframeTrackableEventHandler : MonoBehaviour,
                                                  ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
    
        /// <summary>
        /// Stays null when the object has no TrackableBehaviour, and then Start registers nothing.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
        
        #endregion // PRIVATE_MEMBER_VARIABLES
    
    
    
        #region UNTIY_MONOBEHAVIOUR_METHODS
        
        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Registration is what makes OnTrackableStateChanged get called; without it this
            // handler receives no status changes.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }
        
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS
        
        
        
    
        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Only the new status matters; the previous one is ignored, so a repeat of the same
            // status toggles the components again.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS
        
        
        private void OnTrackingFound()
        {
            // Passing true includes inactive children, so parts under disabled objects are toggled
            // too; the lookup runs on every change, so children added later are covered.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            WireframeBehaviour[] componentsScripts = GetComponentsInChildren<WireframeBehaviour>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
            // Enable script:
            foreach (WireframeBehaviour component in componentsScripts)
            {
                component.enabled = true;
            }
            
            // The trackable reference is set here because this method is reached only through the
            // registration made when it was found.
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }
        
        
        private void OnTrackingLost()
        {
            // Same lookup as when found, so exactly the components turned on there are turned off
            // here.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            WireframeBehaviour[] componentsScripts = GetComponentsInChildren<WireframeBehaviour>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            // Disable script:
            foreach (WireframeBehaviour component in componentsScripts)
            {
                component.enabled = false;
            }
            
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

		#endregion //PRIVATE_METHODS
    }
}
