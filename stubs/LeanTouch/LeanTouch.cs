// Stand-in for Lean Touch (Lean.Touch): the LeanTouch behaviour turns the engine's touches into
// LeanFingers each frame and raises OnFingerDown, OnFingerSet, OnFingerUp and OnFingerSwipe; a
// finger keeps a history of snapshots so that its movement over the last seconds can be read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch : MonoBehaviour
    {
        public const float DefaultSwipeThreshold = 50.0f;
        public const float DefaultTapThreshold = 0.2f;

        private static readonly List<LeanTouch> _instances = new List<LeanTouch>();
        private static readonly List<LeanFinger> _fingers = new List<LeanFinger>();

        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerSwipe;

        // Pixels a finger must move for a swipe.
        public float SwipeThreshold = DefaultSwipeThreshold;

        // Seconds within which a finger must go up for a tap or a swipe.
        public float TapThreshold = DefaultTapThreshold;

        public static LeanTouch Instance => _instances.Count > 0 ? _instances[0] : null;

        static LeanTouch()
        {
            Engine.OnReset += delegate
            {
                _instances.Clear();
                _fingers.Clear();
                OnFingerDown = null;
                OnFingerSet = null;
                OnFingerUp = null;
                OnFingerSwipe = null;
            };
        }

        protected virtual void OnEnable()
        {
            _instances.Add(this);
        }

        protected virtual void OnDisable()
        {
            _instances.Remove(this);
        }

        protected virtual void Update()
        {
            if (Instance != this)
            {
                return;
            }
            UpdateFingers();
            foreach (LeanFinger finger in _fingers.ToList())
            {
                if (finger.Down)
                {
                    OnFingerDown?.Invoke(finger);
                }
                if (finger.Set)
                {
                    OnFingerSet?.Invoke(finger);
                }
                if (finger.Up)
                {
                    OnFingerUp?.Invoke(finger);
                }
                if (finger.Swipe)
                {
                    OnFingerSwipe?.Invoke(finger);
                }
            }
        }

        private void UpdateFingers()
        {
            // Fingers that went up last frame are gone now.
            _fingers.RemoveAll(f => f.Up);
            foreach (LeanFinger finger in _fingers)
            {
                finger.Down = false;
            }

            HashSet<LeanFinger> seen = new HashSet<LeanFinger>();
            for (int i = 0; i < Input.touchCount; i++)
            {
                UnityEngine.Touch touch = Input.GetTouch(i);
                LeanFinger finger = _fingers.FirstOrDefault(f => f.Index == touch.fingerId);
                if (finger == null)
                {
                    if (touch.phase == TouchPhase.Canceled)
                    {
                        continue;
                    }
                    finger = new LeanFinger(touch.fingerId, touch.position);
                    _fingers.Add(finger);
                }
                else
                {
                    finger.Move(touch.position, Time.unscaledDeltaTime);
                }
                seen.Add(finger);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    Release(finger);
                }
            }

            // A finger no longer touching the screen goes up where it was last seen.
            foreach (LeanFinger finger in _fingers.Where(f => !seen.Contains(f) && f.Set).ToList())
            {
                finger.Move(finger.ScreenPosition, Time.unscaledDeltaTime);
                Release(finger);
            }
        }

        private void Release(LeanFinger finger)
        {
            finger.Set = false;
            finger.Up = true;
            finger.Swipe = finger.Age <= TapThreshold && finger.SwipeScreenDelta.magnitude > SwipeThreshold;
        }
    }

    public class LeanFinger
    {
        private struct Snapshot
        {
            public float Age;
            public Vector2 ScreenPosition;
        }

        private readonly List<Snapshot> _snapshots = new List<Snapshot>();

        // The engine's finger id.
        public int Index { get; private set; }

        // Seconds (unscaled) since the finger went down.
        public float Age { get; private set; }

        public Vector2 StartScreenPosition { get; private set; }
        public Vector2 ScreenPosition { get; private set; }

        // The movement since the finger went down.
        public Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;

        internal bool Down;
        internal bool Set;
        internal bool Up;
        internal bool Swipe;

        internal LeanFinger(int index, Vector2 screenPosition)
        {
            Index = index;
            StartScreenPosition = screenPosition;
            ScreenPosition = screenPosition;
            Down = true;
            Set = true;
            _snapshots.Add(new Snapshot { Age = 0f, ScreenPosition = screenPosition });
        }

        internal void Move(Vector2 screenPosition, float deltaTime)
        {
            Age += deltaTime;
            ScreenPosition = screenPosition;
            _snapshots.Add(new Snapshot { Age = Age, ScreenPosition = screenPosition });
        }

        // The movement over the last deltaTime seconds.
        public Vector2 GetSnapshotScreenDelta(float deltaTime)
        {
            return ScreenPosition - GetSnapshotScreenPosition(Age - deltaTime);
        }

        // Where the finger was at the given age, between the two snapshots around it.
        private Vector2 GetSnapshotScreenPosition(float targetAge)
        {
            if (targetAge <= _snapshots[0].Age)
            {
                return _snapshots[0].ScreenPosition;
            }
            for (int i = _snapshots.Count - 1; i > 0; i--)
            {
                Snapshot before = _snapshots[i - 1];
                if (before.Age <= targetAge)
                {
                    Snapshot after = _snapshots[i];
                    float span = after.Age - before.Age;
                    float t = span > 0f ? (targetAge - before.Age) / span : 1f;
                    return Vector2.Lerp(before.ScreenPosition, after.ScreenPosition, Mathf.Clamp01(t));
                }
            }
            return ScreenPosition;
        }
    }
}
