// Stand-in for Vuforia's TrackableBehaviour, ITrackableEventHandler and WordAbstractBehaviour.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; } = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            _handlers.Add(trackableEventHandler);
        }

        /// <summary>Host side: the target's status changes; each handler gets (previous, new).</summary>
        public void SetStatus(Status newStatus)
        {
            Status previous = CurrentStatus;
            if (previous == newStatus)
            {
                return;
            }

            CurrentStatus = newStatus;
            foreach (ITrackableEventHandler handler in _handlers.ToArray())
            {
                handler.OnTrackableStateChanged(previous, newStatus);
            }
        }
    }

    /// <summary>
    /// Empty in this stub; Vuforia's WordAbstractBehaviour carries the recognised word and its
    /// tracking members.
    /// </summary>
    public abstract class WordAbstractBehaviour : MonoBehaviour
    {
    }
}
