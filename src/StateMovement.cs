/*
 * Moves the player forward and turns swipes into steps through rotationAngles. Swipe handlers are
 * subscribed on entering this state and removed on exit, so input counts only while moving;
 * forward motion runs from OnUpdateState. Unity's own Update runs in every state and eases
 * playerRotator toward the angle at currentRotationIndex. PlayerController sets currentLock, which
 * can block all input or a single direction.
 */
using UnityEngine;
using PribeNex;
using Lean.Touch;

public sealed class StateMovement : PlayerFsmState, IProgressionObject
{
    /// <summary>
    /// Lowest and highest speed, reached at progression 0 and 1 in ApplyProgression.
    /// </summary>
    public Vector2 playerSpeedRange;
    public Transform playerRotator;
    public UI_Panel_InGame gamePlayPanel;
    private float _currentPlayerSpeed = 12;
    private LeanFinger _swipingFinger;
    public InputLock currentLock = InputLock.LockAll;
    /// <summary>
    /// Starts at index 7, so rotationAngles needs at least 8 entries before the first Update.
    /// </summary>
    private int currentRotationIndex = _initlaIndex;
    public float[] rotationAngles;
    
    private const int _initlaIndex = 7;
    private int startRotationIndex = _initlaIndex;

    public void ResetPlayerRotator()
    {
        currentRotationIndex = startRotationIndex;
        playerRotator.localPosition = new Vector3(0, 0, -10);
        playerRotator.localEulerAngles = Vector3.zero;
    }

    public override void OnEnterState(string fromState)
    {
        _swipingFinger = null;
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerSet += OnFingerSet;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    public override void OnExitState(string toState)
    {
        _swipingFinger = null;
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerSet -= OnFingerSet;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }
    
    public void OnFingerDown(LeanFinger finger)
    {
        _swipingFinger = finger;
    }
    
    /// <summary>
    /// The screen delta over the tap threshold time decides a swipe. After the first swipe past the
    /// threshold the finger is released, so one drag rotates at most once. A delta with x of 0
    /// counts as left.
    /// </summary>
    public void OnFingerSet(LeanFinger finger) 
    {
        if (finger == _swipingFinger)
        {
            var swipeThreshold = LeanTouch.Instance.SwipeThreshold;
            var tapThreshold = LeanTouch.Instance.TapThreshold;
            var swipe = finger.GetSnapshotScreenDelta(tapThreshold);
            if (swipe.magnitude > swipeThreshold)
            {
                if (currentLock != InputLock.LockAll)
                {
                    if (swipe.normalized.x > 0)
                    {
                        if (currentLock != InputLock.LockRight)
                        {
                            Rotate(1);
                            SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);
                        }
                    }
                    else if (currentLock != InputLock.LockLeft)
                    {
                        Rotate(-1);
                        SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);
                    }
                }
                _swipingFinger = null;
            }
        }
    }
    
    public void OnFingerUp(LeanFinger finger)
    {
        if (finger == _swipingFinger)
        {
            _swipingFinger = null;
        }
    }

    public override void OnUpdateState()
    {
        // Any time scale other than exactly 1, whether paused or slowed, stops forward motion.
        if ( Time.timeScale != 1.0f )
        {
            return;
        }
        
        //Trasform forward
        var playerTrasform = transform;
        var newPosition = playerTrasform.position;
        // Moves speed × deltaTime along z, capped at one unit per frame: speed 12 at 0.016 s moves
        // 0.192.
        newPosition = Vector3.MoveTowards(newPosition, newPosition + Vector3.forward, _currentPlayerSpeed * Time.deltaTime);
        playerTrasform.position = newPosition;
        
        if (currentLock == InputLock.LockAll)
        {
            Rotate(0);
            return;
        }
    }

    public override void OnFixedUpdateState()
    {
    }

    public override void OnPauseState()
    {
    }

    public override void OnResumeState()
    {
    }

    public void SetGameSpeed(float gameSpeed)
    {
        _currentPlayerSpeed = gameSpeed;
    }

    public void Rotate(int direction)
    {
        if (direction == 0)
        {
            return;
        }
        
        if (TutorialManager.IS_IN_TUTORIAL)
        {
            TutorialManager.Instance.OnSwipe(direction);
        }

        // Stepping below 0 or onto rotationAngles.Length jumps back to the start index, not to the
        // other end: with 16 angles, index 15 plus 1 returns to 7.
        currentRotationIndex += direction;
        if (currentRotationIndex < 0 || currentRotationIndex == rotationAngles.Length)
        {
            currentRotationIndex = startRotationIndex;
        }

        // Helper line position: an even index gives 2, index 3, 7 or 11 gives 1, and any other odd
        // index gives 3.
        if (currentRotationIndex % 2 == 0)
        {
            Fasade.Instance.fxController.SetLineHelperPosition(2);
        }
        else if (currentRotationIndex == 7 || currentRotationIndex == 3 || currentRotationIndex == 11)
        {
            Fasade.Instance.fxController.SetLineHelperPosition(1);
        }
        else
        {
            Fasade.Instance.fxController.SetLineHelperPosition(3);
        }
    }

    private void Update()
    {
        // LerpAngle takes the shorter way round 360 degrees, and the factor deltaTime × 9 closes
        // part of the gap each frame.
        playerRotator.eulerAngles = new Vector3(0,
            Mathf.LerpAngle(playerRotator.eulerAngles.y, rotationAngles[currentRotationIndex], Time.deltaTime * 9),
            0);
    }

    public void ApplyProgression(float currentProgression)
    {
        // Linear and unclamped: a range of 8 to 20 at progression 0.5 gives 8 + 0.5 × 12 = 14, and
        // progression above 1 exceeds the top speed.
        var speedRange = playerSpeedRange.y - playerSpeedRange.x;
        _currentPlayerSpeed = playerSpeedRange.x + (currentProgression * speedRange);
    }
}
