/*
 * Turns LeanTouch swipe gestures into left and right callbacks. It subscribes in Awake and
 * unsubscribes when destroyed.
 */
using UnityEngine;
using Lean.Touch;

public class SwipeDetector : MSingleton<SwipeDetector>
{
    public System.Action onSwipeLeft;
    public System.Action onSwipeRight;

    public override void Awake()
    {
        base.Awake();
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }


    private void OnDestroy()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    public void OnFingerSwipe(LeanFinger finger)
    {
        Vector2 delta = finger.SwipeScreenDelta;

        // A swipe counts only when its horizontal movement is larger than its vertical movement. A
        // delta of (-50, 20) fires left; (30, -40) fires neither.
        if (delta.x < -Mathf.Abs(delta.y))
        {
            if (onSwipeLeft != null)
            {
                onSwipeLeft();
            }
        }

        if (delta.x > Mathf.Abs(delta.y))
        {
            if (onSwipeRight != null)
            {
                onSwipeRight();
            }
        }
    }
}
