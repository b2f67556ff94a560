// Stand-in for Vuforia's VuforiaARController and VuforiaRuntime: the host says when Vuforia has started.
using System;
using System.Collections.Generic;

namespace Vuforia
{
    public class VuforiaARController
    {
        private readonly List<Action> _startedCallbacks = new List<Action>();
        private bool _started;

        public static VuforiaARController Instance { get; } = new VuforiaARController();

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            if (_started)
            {
                callback();
            }
            else
            {
                _startedCallbacks.Add(callback);
            }
        }

        /// <summary>Host side: Vuforia has started; the callbacks run once, later ones at registration.</summary>
        public void StartVuforia()
        {
            if (_started)
            {
                return;
            }

            _started = true;
            foreach (Action callback in _startedCallbacks.ToArray())
            {
                callback();
            }
            _startedCallbacks.Clear();
        }
    }

    public class VuforiaRuntime
    {
        public static VuforiaRuntime Instance { get; } = new VuforiaRuntime();

        public bool HasInitialized { get; private set; }

        public void InitVuforia()
        {
            HasInitialized = true;
        }
    }
}
