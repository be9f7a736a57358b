/*
 * Drives the swipe tutorial. On Awake a PlayerPrefs flag decides whether the player is still in
 * it, and TutorialTrigger objects call ActivateTutorialStep. Each swipe step locks the opposite
 * input while Update freezes time, until OnSwipe sees the matching direction. FinishTutorial
 * unlocks input and shows a closing label for two seconds, then stores the tutorial as done and
 * resumes progression.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MSingleton<TutorialManager> {
    public bool tutorialInitialized;
    public static bool IS_IN_TUTORIAL = true;

    public StateMovement statemovement;
    private TutorialStep _currentStep;

    public Animator uiAnimation;

    public Text tutorialLabel;

    public override void Awake() {
        base.Awake();

        // The stored value defaults to 1, so a player with no saved value starts in the tutorial.
        IS_IN_TUTORIAL = PlayerPrefs.GetInt("IS_IN_TUTORIAL_2", 1) == 1;
    }

    private void Start() {
        if (IS_IN_TUTORIAL) {
            GlobalMessenger.OnTutorialStarted();
            this.tutorialLabel.transform.parent.gameObject.SetActive(true);
            this.tutorialLabel.text = Language.Get("__TUTORIAL_01");
        }
    }

    public void InitializeTutorial() {
        this.tutorialLabel.transform.parent.gameObject.SetActive(false);
        this.tutorialLabel.text = "";
        this.uiAnimation.gameObject.SetActive(true);
        // Level progression stays paused until OnTutorialDone plays it again.
        MSingleton<Fasade>.Instance.progressionManager.PauseProgression();
        this.tutorialInitialized = true;
    }

    private void OnTutorialDone() {
        PlayerPrefs.SetInt("IS_IN_TUTORIAL_2", 0);
        this.uiAnimation.gameObject.SetActive(false);
        MSingleton<Fasade>.Instance.progressionManager.PlayProgression();
        IS_IN_TUTORIAL = false;
        GlobalMessenger.OnTutorialDone();
    }

    public void ActivateTutorialStep(TutorialStep newTutorialStep) {
        this._currentStep = newTutorialStep;

        // Swipe steps set the lock of the other direction and play the matching hint animation.
        // EverythingLocked marks a finished step and plays its sounds.
        switch (newTutorialStep) {
            case TutorialStep.EverythingLocked:
                this.tutorialLabel.transform.parent.gameObject.SetActive(false);
                this.tutorialLabel.text = "";
                this.uiAnimation.Play("Idle", 0, 0);
                this.statemovement.currentLock = InputLock.LockAll;
                MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.TutorialStepDone);
                MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.Aplause);
                break;
            case TutorialStep.SwipeLeft:
                this.statemovement.currentLock = InputLock.LockRight;
                this.uiAnimation.Play("Left", 0, 0);
                break;
            case TutorialStep.SwipeRight:
                this.statemovement.currentLock = InputLock.LockLeft;
                this.uiAnimation.Play("Right", 0, 0);
                break;
            case TutorialStep.FinishTutorial:
                // Update does not handle FinishTutorial, so time is restored here and is not
                // overridden afterwards.
                Time.timeScale = 1f;
                this.OnTutorialDonePopupClosed();
                break;
        }
    }

    private void OnTutorialDonePopupClosed() {
        this.statemovement.currentLock = InputLock.Unlocked;
        Time.timeScale = 1f;

        this.tutorialLabel.transform.parent.gameObject.SetActive(true);
        this.tutorialLabel.text = Language.Get("__TUTORIAL_02");
        // Invoke runs on scaled time, so the two second delay depends on the time scale just set
        // to 1.
        Invoke("HideLabel", 2f);
    }

    private void HideLabel() {
        this.tutorialLabel.transform.parent.gameObject.SetActive(false);
        this.OnTutorialDone();
    }

    public void ResetTutorial() {
        PlayerPrefs.SetInt("IS_IN_TUTORIAL_2", 1);
        IS_IN_TUTORIAL = true;
        this.tutorialInitialized = false;

        this.tutorialLabel.transform.parent.gameObject.SetActive(true);
        this.tutorialLabel.text = Language.Get("__TUTORIAL_01");

        GlobalMessenger.OnTutorialStarted();
    }

    /// <summary>
    /// This runs every frame, so during the swipe steps time stays frozen even if other code
    /// changes the time scale, until a matching swipe moves to EverythingLocked.
    /// </summary>
    private void Update() {
        if (IS_IN_TUTORIAL) {
            switch (this._currentStep) {
                case TutorialStep.EverythingLocked:
                    Time.timeScale = 1f;
                    break;
                case TutorialStep.SwipeRight:
                    Time.timeScale = 0f;
                    break;
                case TutorialStep.SwipeLeft:
                    Time.timeScale = 0f;
                    break;
            }
        }
    }

    private void OnTutorialStepDone() {
        this.ActivateTutorialStep(TutorialStep.EverythingLocked);
    }

    public void OnSwipe(int direction) {
        // Direction -1 completes SwipeLeft and 1 completes SwipeRight; any other swipe is ignored.
        if (direction == -1) {
            if (this._currentStep == TutorialStep.SwipeLeft) {
                this.OnTutorialStepDone();
            }
        }
        if (direction == 1) {
            if (this._currentStep == TutorialStep.SwipeRight) {
                this.OnTutorialStepDone();
            }
        }
    }
}
