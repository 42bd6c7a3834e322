/*
 * Registers in Start with the TrackableBehaviour on the same object, then turns its status changes
 * into found or lost reports. DETECTED, TRACKED and EXTENDED_TRACKED tell ContentManager that a
 * FrameMarker was found and broadcast FrameMarkerTrackingFound through EUACTIONControl. Every
 * other status reports the marker lost and broadcasts FrameMarkerTrackingLost.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class FrameMarkerContentControl : MonoBehaviour,
                                                    ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
        
        private TrackableBehaviour mTrackableBehaviour;

        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
			// Without a TrackableBehaviour, the handler never registers and receives no status
			// changes.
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
            // previousStatus is ignored, so every change into a found status reports found again.
            // Any other status, whichever state it came from, reports lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
				ContentManager.I.TrackingFound(mStaticVar.TrackingMod.FrameMarker);
				EUACTIONControl.I.DoAction(mStaticVar.EUACTION.FrameMarkerTrackingFound);
            }
            else
            {
				ContentManager.I.TrackingLost(mStaticVar.TrackingMod.FrameMarker);
				EUACTIONControl.I.DoAction(mStaticVar.EUACTION.FrameMarkerTrackingLost);
            }
        }

        #endregion // PUBLIC_METHODS
    }
}
