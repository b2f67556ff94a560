// Stand-in for UnityEngine's Input (touches, acceleration, device orientation, keys) with Touch,
// TouchPhase, KeyCode and DeviceOrientation; the host sets the values.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum DeviceOrientation
    {
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Vector3 acceleration { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>Host side: the key counts as pressed down during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            KeysDown.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        internal static void EndFrame()
        {
            KeysDown.Clear();
        }
    }
}
