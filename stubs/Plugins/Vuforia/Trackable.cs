// Stand-in for the Vuforia plug-in (not the plug-in itself): trackables whose status is set from outside (SetStatus), as no camera tracking runs here.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, UNKNOWN, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        private Status status = Status.NOT_FOUND; // nothing is tracked until the start sets it

        // Named after its GameObject.
        public string TrackableName { get { return gameObject.name; } }

        // A new handler hears the current status at once, so it starts in step with the trackable.
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            handlers.Add(handler);
            handler.OnTrackableStateChanged(Status.UNKNOWN, status);
        }

        public void SetStatus(Status s)
        {
            Status previous = status;
            status = s;
            foreach (var h in handlers) h.OnTrackableStateChanged(previous, s);
        }
    }
}
