/*
 * Returns this frame's touch only when exactly one finger is down; zero or several touches give
 * null, so callers ignore multitouch.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class TouchManager
    {
        public static Touch? GetOneTouch()
        {
            Touch[] touches = Input.touches;

            if (touches.Length != 1) // не ловим мульти тачи
            {
                return null;
            }

            return touches[0];
        }
    }
}
