// Stand-in for the SimpleGesture plug-in's 4-axis swipes: a hidden detector object follows Input's touches
// frame by frame and calls the left/right handlers when a mostly horizontal touch ends far enough away.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GestureInfoSwipe
{
    public Vector2 firstPosition;
}

public static class SimpleGesture
{
    private static SwipeDetector _detector;

    public static void On4AxisSwipeLeft(Action<GestureInfoSwipe> method)
    {
        Detector().Left.Add(method);
    }

    public static void On4AxisSwipeRight(Action<GestureInfoSwipe> method)
    {
        Detector().Right.Add(method);
    }

    /// <summary>The handlers live on the detector object, so they go when a new scene drops it.</summary>
    private static SwipeDetector Detector()
    {
        if (_detector == null)
        {
            _detector = new GameObject("SimpleGesture").AddComponent<SwipeDetector>();
        }
        return _detector;
    }

    private class SwipeDetector : MonoBehaviour
    {
        /// <summary>Shortest travel, in pixels, that counts as a swipe.</summary>
        private const float MinDistance = 50f;

        public readonly List<Action<GestureInfoSwipe>> Left = new List<Action<GestureInfoSwipe>>();
        public readonly List<Action<GestureInfoSwipe>> Right = new List<Action<GestureInfoSwipe>>();
        private Vector2 _firstPosition;

        private void Update()
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    _firstPosition = touch.position;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    float dx = touch.position.x - _firstPosition.x;
                    float dy = touch.position.y - _firstPosition.y;
                    if (Math.Abs(dx) >= MinDistance && Math.Abs(dx) > Math.Abs(dy))
                    {
                        var info = new GestureInfoSwipe { firstPosition = _firstPosition };
                        foreach (Action<GestureInfoSwipe> handler in (dx < 0 ? Left : Right).ToArray())
                        {
                            handler(info);
                        }
                    }
                }
            }
        }
    }
}
