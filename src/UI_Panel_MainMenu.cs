/*
 * Main menu hub that switches to the other panels, opens popups, plays the town ambient sound, and
 * shows badges and rewarded-video offers. Show fills in the level and reward badge and hides the
 * free-item badge and video buttons. OnShowed subscribes to the free gems/box cooldown and
 * evaluates them at once, so they update whenever that cooldown ends while the menu is up. A video
 * offer runs confirm popup, waiting popup, then ad: OnRewardedVideoClosed closes the waiting
 * popup, and OnRewardedVdoDone grants diamonds the first time and a mystery box afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using MUI;

public class UI_Panel_MainMenu : MView<UIGamePlayPanel>
{

    public UI_GamePlayManager uiManager;
    /// <summary>
    /// Close action of the waiting popup opened before an ad; null until the first ad is requested.
    /// </summary>
    System.Action _closeWaitingScreen;

    public GameObject achievementsCounter;
    public Text achievementsCounterLabel;

    public Text lvlLabel;

    public GameObject polishGroupBtn;

    [Header("Free item counter")]
    public Text itemCounterLabel;
    public GameObject itemCounterObject;

    [Header("Rewarded Video")]
    public GameObject btnDiamond;
    public GameObject btnBox;

    // Override to start your own animation then invoke Finish().
    public override void Show()
    {

        MSingleton<SoundManager>.Instance.PlayAmbient(PribeNex.Sfx_Ambient.Town);


        // The single badge sums both reward sources, e.g. 0 achievements and 2 friend rewards
        // still show "!".
        if (MSingleton<AchievementManager>.Instance.GetNumberOfReadyToClaimAchievements() + GameData.Instance.friendManager.GetNumberReadyToClaimFriendRewards() > 0)
        {
            achievementsCounterLabel.text = "!";
            achievementsCounter.SetActive(true);
        }
        else
        {
            achievementsCounter.SetActive(false);
        }

        lvlLabel.text = MSingleton<LevelUpManager>.Instance.playerLevel.ToString();

        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, true);

        // Hidden until OnShowed re-evaluates them, so stale offers are not shown during the
        // transition.
        itemCounterObject.SetActive(false);
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        base.Show();
    }

    public override void OnShowed()
    {
        MSingleton<LightBeamFx>.Instance.isActivated = true;

        base.OnShowed();

        // The group button is shown only when the current language is Polish.
        polishGroupBtn.SetActive(Language.CurrentLanguage() == LanguageCode.PL);

        MSingleton<Cooldown>.Instance.onGetFreeGemsOrBoxCooldownDone += OnVdoAddCooldownDone;

        // Evaluated immediately as well, since the event only fires when a cooldown ends.
        OnVdoAddCooldownDone();

        

    }

    public void OnButtonMoreGames()
    {
        PopupManager.Instance.CreatePopup(PribeNex.PopupType.MoreGames, new MoreGames_Popup_Data());

    }

  
   
    public void OnButtonPolishGroup()
    {
        PopupManager.Instance.CreatePopup<FacebookGroupPopupData>(PribeNex.PopupType.FacebookGroup, new FacebookGroupPopupData());
    }

    void OnVdoAddCooldownDone()
    {
        RefreshItemCounter();
        CheckRewardedVideoAvailability();
    }

    // Esc / Android Back button.
    private void Update()
    {    
        // Escape opens the quit prompt only with no popup open and outside the tutorial, so it
        // does not stack over other popups.
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL && PopupManager.Instance.currentPopups == 0)
        {
            PopupManager.Instance.CreatePopup<QuitPopupData>(PribeNex.PopupType.QuitPopup, new QuitPopupData());
        }
    }

    public void OnButtonDaillyChallenge()
    {
        PopupManager.Instance.CreatePopup<DaillyChallengePopupData>(PribeNex.PopupType.DaillyChallange, new DaillyChallengePopupData());
    }


    void RefreshItemCounter()
    {
        bool buttonActive = false;

        if (MSingleton<PribeNex.AdMediation>.Instance.IsRewardedVideoReady())
        {

            // Any of three reasons lights the badge: a ready video while either free coins or free
            // gems/box is off cooldown, the player not being social, or the Facebook-like bonus
            // not yet claimed.
            if (!MSingleton<Cooldown>.Instance.getFreeCoinsCooldown ||
               !MSingleton<Cooldown>.Instance.getFreeGemsOrBoxCooldown
               )
            {

                buttonActive = true;

            }
        }


        if (GameData.Instance.isSocial == false)
        {
            buttonActive = true;
        }

        if (GameData.Instance.hasClaimedFbLikeBonus == false)
        {
            buttonActive = true;
        }

        if (buttonActive)
        {
            itemCounterLabel.text = "!";
            itemCounterObject.SetActive(true);

        }
        else
        {
            itemCounterObject.SetActive(false);
        }

    }
 
    void CheckRewardedVideoAvailability() {
        // Both are switched off first, so at most one of them is left on.
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        if (PribeNex.AdMediation.Instance.IsRewardedVideoReady()
            && !Cooldown.Instance.getFreeGemsOrBoxCooldown)
        {
            // Diamonds are offered until the video gem bonus is claimed once; after that only the
            // box.
            if (GameData.Instance.hasClaimedVideoGemBonus == false)
            {
                btnDiamond.SetActive(true);
                btnBox.SetActive(false);
            }
            else {
                btnDiamond.SetActive(false);
                btnBox.SetActive(true);
            }
        }
    }

   

    public void OnButtonShowRewardedVideo()
    {
        string title = "";
        string description = "";
        if (GameData.Instance.hasClaimedVideoGemBonus == false)
        {
            title = Language.Get("__FREE_DIAMONDS");
            description = Language.Get("__FREE_DIAMONDS_D");
        }
        else
        {
            title = Language.Get("__FREE_MYSTERY_BOX");
            description = Language.Get("__FREE_MYSTERY_BOX_D");
        }

        // The delegate opens a waiting popup, starts the ad and hides both offer buttons so the
        // same offer cannot be started again while the ad runs.
        SimplePopupData data = new SimplePopupData(title, description, GameData.Instance.GetIcon("_VDO"), Language.Get("__NO"), Language.Get("__YES"), delegate {

           
            Debug.LogError("SHOW...");
            _closeWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...",false);

			PribeNex.AdMediation.Instance.ShowRewardBasedVideo(OnRewardedVideoClosed, OnRewardedVdoDone);
            RefreshItemCounter();
            btnDiamond.SetActive(false);
            btnBox.SetActive(false);
        }, null);
        PopupManager.Instance.CreatePopup(PribeNex.PopupType.SimplePopup, data);
    }

    void OnRewardedVideoClosed() {
        if (_closeWaitingScreen != null) _closeWaitingScreen();
    }

    void OnRewardedVdoDone()
    {
        // Starts the free-gems cooldown whichever reward follows.
        Cooldown.Instance.StartGetFreeGemsCooldown();

        bool hasClaimedBonus = GameData.Instance.hasClaimedVideoGemBonus;
        if (hasClaimedBonus == false)
        {
            // The flag is set before the claim, so the next offer is the mystery box; the claim
            // gets no callback.
            GameData.Instance.hasClaimedVideoGemBonus = true;
            GsController.ClaimBonus(BonusCode.VIDEO_GEM, null);
        }
        else
        {
            PopupManager.Instance.CreatePopup<MysteryBoxPopupPopupData>(PribeNex.PopupType.MysteryBox , new MysteryBoxPopupPopupData(null)); 
        }
    }

    public void OnButtonContest()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Contest);
    }

    public void OnButtonBonus()
    {
        PopupManager.Instance.CreatePopup<DailyBonusPopupData>(PribeNex.PopupType.DailyBonus, new DailyBonusPopupData());
    }

    public void OnButtonWC()
    {
        PopupManager.Instance.CreatePopup<WeeklyChallengePopupData>(PribeNex.PopupType.WeeklyChallenge, new WeeklyChallengePopupData());
    }

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.MainMenu;
        }
    }

    public void OnButtonSettings()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Settings);
    }

    public void OnBtnLeaderboard()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.LeaderBoards);
    }

    public void OnBtnZombies()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Zombies);
    }

    //SWITCH TO SHOP
    public void OnButtonShop()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Shop);
    }

    //SWITCH TO AWARDS
    public void OnButtonAwards()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Awards);
    }

    // UI events.
    public void OnButtonPlay()
    {
        Fasade.Instance.gamePlayManager.StartGame();
    }


    // Override to start your own animation then invoke Finish().
    public override void Hide()
    {
        // Removed here and in OnDestroy to match the subscription in OnShowed.
        MSingleton<Cooldown>.Instance.onGetFreeGemsOrBoxCooldownDone -= OnVdoAddCooldownDone;

        MSingleton<SoundManager>.Instance.StopAmbient(PribeNex.Sfx_Ambient.Town);
        // Undoes the light effect and ambient sound started on show.
        MSingleton<LightBeamFx>.Instance.isActivated = false;
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);
        base.Hide();
    }

    private void OnDestroy()
    {
        MSingleton<Cooldown>.Instance.onGetFreeGemsOrBoxCooldownDone -= OnVdoAddCooldownDone;
    }
}
