/*
 * Shows or hides a tracked object's children as its tracking state changes. In Start it registers
 * itself with the TrackableBehaviour on the same GameObject, which then calls
 * OnTrackableStateChanged on each change. The DETECTED, TRACKED and EXTENDED_TRACKED states count
 * as found and switch every child Renderer and Collider on. Any other state switches them off.
 */
using UnityEngine;

namespace Vuforia
{
    public class DefaultTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
 
        /// <summary>
        /// Stays null when the GameObject has no TrackableBehaviour, and then no state changes are
        /// delivered.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
 
        #endregion // PRIVATE_MEMBER_VARIABLES



        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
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
            // Only the new status decides; previousStatus is ignored, so a repeated found or lost
            // state simply sets the same values again.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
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
            // Passing true also collects components on inactive children, so objects that are
            // switched off are toggled too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
                component.enabled = true;
          
            // Enable colliders:
            foreach (Collider component in colliderComponents)
                component.enabled = true;



            // The trackable's name is read from the behaviour found in Start.
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }


        private void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
                component.enabled = false;
 
            // Disable colliders:
            foreach (Collider component in colliderComponents)
                component.enabled = false;

 
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        #endregion // PRIVATE_METHODS
    }
}
