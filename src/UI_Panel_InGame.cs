/*
 * In-run HUD that shows score, coins, multiplier, cloned power-up timers, level progress, weekly
 * challenge status and a social goal bar with a friend's avatar. Gameplay code pushes values in
 * through the public methods. The panel itself reacts only to the weekly challenge event and to
 * Escape or the app being backgrounded, both of which pause the game. Show hides the ad banner and
 * OnHided shows it again.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MUI;

public class UI_Panel_InGame : MView<UIGamePlayPanel>
{
    public GameObject doubleCoinsIcon;

    public Text scoreLabel;
    public Text coinsLabel;
    public Text scoreMultpilerLabel;
    public Transform powerupIconContainer;
    /// <summary>
    /// Templates looked up by id in CreatePowerupIcon; they are cloned, never shown directly.
    /// </summary>
    public List<UiTimerIcon> iconRef = new List<UiTimerIcon>();

    //Level up
    public Text currentLevelLabel;
    public Text nextLevelLabel;
    public Text distanceLevtLabel;
    public Image progressBar;

    // Weekly challenge
    [Header("Weekly Challenge")]
    public GameObject wcPanel;
    public Text wcStatus;
    public Animator iconAnimator;

   

    //Social Goals
    public RawImage avatarImage;
    public Text socialGoalLabel;
    /// <summary>
    /// _currentSocialGoal is the goal whose avatar is being fetched or shown; _cachedSocialGoal
    /// holds the newest goal that arrived during a fetch; _isDownloadingSocialGoalPicture keeps one
    /// fetch in flight.
    /// </summary>
    SocialGoal _currentSocialGoal;
    public Animator socialGoalAnimator;
    bool _isDownloadingSocialGoalPicture;

    SocialGoal _cachedSocialGoal;

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.InGame;
        }
    }

    private void Update()
    {
        // Esc / Android Back button.
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL)
        {
            // Ignored mid-transition and during the tutorial, so the tutorial cannot be
            // interrupted by a pause.
            OnButtonPause();
        }
    }


    private void OnApplicationPause(bool pauseStatus)
    {
        if (!isInTransition)
        {
            // Only going to background (pauseStatus true) pauses; returning to the app does
            // nothing here.
            if (pauseStatus && !TutorialManager.IS_IN_TUTORIAL)
            {
                OnButtonPause();
            }
        }
    }


    public void UpdateScoreLabel(long score) {
        scoreLabel.text = score.ToString();
    }

    public void UpdateCoinsLabel(int coins) {
        coinsLabel.text = coins.ToString();
    }

    public void UpdateScoreMultpilerLabel(int multipler) {
        // For example a multiplier of 3 shows as "x3".
        scoreMultpilerLabel.text = string.Format("x{0}",multipler);
    }

    public UiTimerIcon CreatePowerupIcon(string id)
    {
        // SingleOrDefault gives null when no template has the id and throws if two share it; an
        // unknown id returns null.
        var reference = iconRef.SingleOrDefault(o => o.id == id);
        if(reference == null)
        {
            return null;
        }
        // The clone is parented under powerupIconContainer and the panel keeps no reference, so
        // the caller must destroy it.
        var clone = Instantiate(reference.gameObject, powerupIconContainer);
        return clone.GetComponent<UiTimerIcon>();
    }


    // Override to start your own animation then invoke Finish().
    public override void Show() {


        MSingleton<WeeklyChallengeManager>.Instance.onWeeklyChallengeUpdated += OnWcUpdated;
        // Called once directly so the panel shows the current challenge state, not just later
        // updates.
        OnWcUpdated();
        doubleCoinsIcon.SetActive(GameData.Instance.playerInventory.HasPermanentDoubleCoin());
        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, false);
        base.Show();


        MSingleton<PribeNex.AdMediation>.Instance.HideBanner();
    }

    public void RefreshLevelUpPanel() {
        int currentLevel = MSingleton<LevelUpManager>.Instance.playerLevel;
        currentLevelLabel.text = currentLevel.ToString();
        // At level 7 the labels read "7" and "8"; the bar is then emptied with no distance text
        // until the next UpdateLevelUpBar call.
        nextLevelLabel.text = (currentLevel + 1).ToString();
       
        UpdateLevelUpBar(0, "");
    }

    public void UpdateLevelUpBar(float progress, string distanceLeftText) {
        progressBar.fillAmount = progress;
        distanceLevtLabel.text = distanceLeftText;
    }

    // UI events.

    public void OnButtonPause()
    {
        Fasade.Instance.gamePlayManager.PauseGame();
    }

    //---------------------------------------------------
    // Weekly challenge
    //---------------------------------------------------
    void OnWcUpdated() {
        if (MSingleton<WeeklyChallengeManager>.Instance.isChallengeAvailable)
        {
            wcStatus.text = MSingleton<WeeklyChallengeManager>.Instance.GetStatus();
            wcPanel.SetActive(true);

            // Played only once the Animator is initialized, which it may not be yet on first show.
            if (iconAnimator.isInitialized)
            {
                iconAnimator.Play("OnCollected", 0, 0);
            }
        }
        else
        {
            wcPanel.SetActive(false);
        }
    }

    //---------------------------------------------------
    // Social goal
    //---------------------------------------------------
    public void InittializeSocialGoalPanel(SocialGoal goal) {
        // Clears the fetch state so the goal sequence starts afresh; a null goal hides the whole
        // bar.
        _isDownloadingSocialGoalPicture = false;
        _cachedSocialGoal = null;
        
        if (goal == null) {
            _currentSocialGoal = null;
            socialGoalAnimator.gameObject.SetActive(false);
            return;
        }

        socialGoalAnimator.gameObject.SetActive(true);

        ShowNewGoal(goal);
    }

    public void ShowNewGoal(SocialGoal goal) {
        // The default avatar shows until the matching picture arrives in OnAvatarDownloaded.
        avatarImage.texture = GameData.Instance.defaultProfileAvatar;


        if (!_isDownloadingSocialGoalPicture)
        {
            _currentSocialGoal = goal;
            _cachedSocialGoal = null;

            _isDownloadingSocialGoalPicture = true;
            GameData.Instance.GetUserProfilePicture(_currentSocialGoal.avatarID, OnAvatarDownloaded);
        }
        else {
            // A fetch is running, so the goal waits; a later arrival overwrites it, so only the
            // newest waiting goal is fetched next.
            _cachedSocialGoal = goal;
        }

        UpdateSocialGoalLabel(goal.score);

        if (socialGoalAnimator.isInitialized)
        {
            socialGoalAnimator.Play("Show", 0, 0);
        }
        
    }

    void OnAvatarDownloaded(string id, Texture2D image) {
        // Parsed as (no goal waiting and id matches the current goal) or id is null. E.g. goals A
        // then B arrive during A's fetch: A's image is skipped, B is promoted and fetched.
        if (_cachedSocialGoal == null && _currentSocialGoal?.avatarID == id || id==null)
        {
            avatarImage.texture = image;
        }
        
        if (_cachedSocialGoal != null)
        {
            _currentSocialGoal = _cachedSocialGoal;
            _cachedSocialGoal = null;
            GameData.Instance.GetUserProfilePicture(_currentSocialGoal.avatarID, OnAvatarDownloaded);
        }
        else {
            // Clearing the flag only when no goal waits lets the next ShowNewGoal start a fresh
            // fetch.
            _isDownloadingSocialGoalPicture = false;
        }
    }


    public void UpdateSocialGoalLabel(long scoreGoal) {
        socialGoalLabel.text = scoreGoal.ToString();
    }
    
    public void CloseSocialGoalBar()
    {
        socialGoalAnimator.gameObject.SetActive(false);
    }

    // Optional. Occurs when Hide is completed (UIContainer.HideCurrentView, UIContainer.HideContent, UIContainer.HideView).
    public override void OnHided()
    {
        MSingleton<WeeklyChallengeManager>.Instance.onWeeklyChallengeUpdated -= OnWcUpdated;
        base.OnHided();


        MSingleton<PribeNex.AdMediation>.Instance.ShowBanner();
    }

    private void OnDestroy()
    {
        MSingleton<WeeklyChallengeManager>.Instance.onWeeklyChallengeUpdated -= OnWcUpdated;
    }
}
