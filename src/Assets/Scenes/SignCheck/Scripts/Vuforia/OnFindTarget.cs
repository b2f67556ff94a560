/*
 * Tracks whether a Vuforia trackable is currently seen. On start it registers itself as the
 * state-change handler of the assigned TrackableBehaviour, and each callback sets IsDetected for
 * other components to poll.
 */
using UnityEngine;
using Vuforia;

namespace Assets.Scenes.SignCheck.Scripts.Vuforia
{
    public class OnFindTarget : MonoBehaviour, ITrackableEventHandler
    {
        public TrackableBehaviour TrackableBehaviour;

        public bool IsDetected;

        void Start()
        {
            // With no TrackableBehaviour assigned, no handler is registered and IsDetected stays
            // false.
            if (this.TrackableBehaviour != null)
            {
                this.TrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // Only these three statuses count as detected; every other status, including a lost
            // target, clears the flag.
            if (newStatus == TrackableBehaviour.Status.TRACKED || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED || newStatus == TrackableBehaviour.Status.DETECTED)
            {
                this.IsDetected = true;
            }
            else
            {
                this.IsDetected = false;
            }
        }
    }
}
