// Stand-in for Lean Touch: finger events that the host raises instead of a touch screen.
using System;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>The host raises the events itself: LeanTouch.OnFingerSwipe?.Invoke(finger).</summary>
    public static class LeanTouch
    {
        public static Action<LeanFinger> OnFingerSwipe;
        public static Action<LeanFinger> OnFingerDrag;
        public static Action<LeanFinger> OnFingerUp;
    }

    /// <summary>One finger on the screen, in pixels; the host sets the fields.</summary>
    public class LeanFinger
    {
        public Vector2 StartScreenPosition;
        public Vector2 ScreenPosition;
        /// <summary>Movement since the last frame.</summary>
        public Vector2 DeltaScreenPosition;
        /// <summary>Movement of a swipe, start to end.</summary>
        public Vector2 SwipeDelta;

        /// <summary>A plain mapping in place of a camera: 100 pixels a unit, z = distance.</summary>
        public Vector3 GetStartWorldPosition(float distance)
        {
            return new Vector3(StartScreenPosition.x / 100f, StartScreenPosition.y / 100f, distance);
        }

        public Vector3 GetWorldPosition(float distance)
        {
            return new Vector3(ScreenPosition.x / 100f, ScreenPosition.y / 100f, distance);
        }
    }
}
