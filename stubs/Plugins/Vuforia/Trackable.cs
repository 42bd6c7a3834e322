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
        public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        public string mTrackableName;
        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get { return string.IsNullOrEmpty(mTrackableName) ? gameObject.name : mTrackableName; } }
        public Status CurrentStatus { get; private set; } = Status.UNKNOWN;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        public void SetStatus(Status s)
        {
            Status previous = CurrentStatus;
            CurrentStatus = s;
            foreach (var h in handlers.ToArray()) h.OnTrackableStateChanged(previous, s);
        }
    }
}
