/*
 * Runs one mystery box from gift to payout. Init draws a random reward, fills its icon and
 * localized name, and shows the closed gift. OnButtonOpenReward reveals the reward with sound and
 * effects, then enables the close and double buttons one second later. Closing pays the reward
 * as-is. Doubling pays it twice after a completed rewarded video, or as-is when no video is ready.
 * ConsumeReward clears _rewardData after paying, so however many of these paths fire, the reward
 * is paid once.
 */
using PribeNex;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MysteryBoxPopup : BasePopup
{
    public GameObject giftObject;
    public GameObject rewardObject;
    public GameObject tapToOpenText;

    /// <summary>
    /// Stays false until AllowToClosePopup runs, so the close and double buttons do nothing before
    /// the reward has been on screen for one second.
    /// </summary>
    private bool _allowToClose;
    public Image icon;
    public Text itemName;
    public ParticleSystem comfettiFx;
    public GameObject doubleRewardBtn;
    public GameObject closeBtn;
    private MysteryBoxReward _rewardData;

    /// <summary>
    /// Holds the action returned by CreateWaitingPopup while an ad is running. HidePopup invokes it
    /// and clears it.
    /// </summary>
    private Action _currentWaitingScreen;
    private Action _onDone;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        // initData must be a MysteryBoxPopupPopupData; with any other type the cast yields null
        // and the next line throws.
        var castedData = initData as MysteryBoxPopupPopupData;
        _onDone = castedData.onDone;

        Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);

        _rewardData = GameData.Instance.GetRandomReward();

        icon.sprite = GameData.Instance.GetIcon(_rewardData.price_code);
        // The localized text is chosen by reward code, and the amount fills its placeholder:
        // price_code "_TOKEN" selects key "__PRIZE_TOKEN".
        var textCodeRewardName = "__PRIZE" + _rewardData.price_code;
        itemName.text = string.Format(Language.Get(textCodeRewardName), _rewardData.amount);

        SoundManager.Instance.PlaySingleSfx(Sfx_Single.MagicDust);
        giftObject.SetActive(true);
        tapToOpenText.SetActive(true);
    }

    public void OnButtonOpenReward()
    {
        AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_OpenMysteryBox, 1);

        giftObject.SetActive(false);

        rewardObject.SetActive(true);

        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Tap);
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.MysteryBoxPrize);
        comfettiFx.Play();
        Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);

        // The method is invoked by its name, so renaming AllowToClosePopup breaks this delayed
        // call.
        Invoke("AllowToClosePopup", 1f);
    }

    public void OnButtonClose()
    {
        if (!_allowToClose)
            return;

        ConsumeReward(doubled: 0);
        HidePopup(_onDone);
    }

    public void OnButtonDoubleReward()
    {
        if (!_allowToClose)
            return;

        var adMediation = AdMediation.Instance;
        if (adMediation.IsRewardedVideoReady())
        {
            // Runs the action kept from an earlier attempt before a new waiting popup replaces it.
            if (_currentWaitingScreen != null)
            {
                _currentWaitingScreen();
            }
            _currentWaitingScreen = PopupManager.Instance.CreateWaitingPopup();

            adMediation.ShowRewardBasedVideo(
                onClosed: () =>
                {
                    // A video closed before its end pays the reward once; after the doubled
                    // reward this consumes nothing.
                    ConsumeReward(doubled: 0);
                    HidePopup(_onDone);
                },
                onVideoCompleted: () =>
                {
                    PopupManager.Instance.CreateTooltip(Language.Get("__REWARD_DOUBLED"));
                    // Paying here nulls _rewardData, so the later onClosed call pays nothing more
                    // and only hides the popup.
                    ConsumeReward(doubled: 1);
                });
        }
        else
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__TRY_LATER_TOOLTIP"));
            ConsumeReward(doubled: 0);
            HidePopup(_onDone);
        }
    }

    /// <summary>
    /// Runs any pending waiting-screen action exactly once, then hides through the base class.
    /// </summary>
    public override void HidePopup(Action finaly)
    {
        if (_currentWaitingScreen != null)
        {
            _currentWaitingScreen();
            _currentWaitingScreen = null;
        }
        base.HidePopup(finaly);
    }

    /// <summary>
    /// doubled is a 0/1 flag passed on to GsController. Example: a "_TOKEN" reward of 5 counts 10
    /// toward the find-diamond mission when doubled, 5 otherwise.
    /// </summary>
    private void ConsumeReward(int doubled)
    {
        if (_rewardData == null)
            return;
        if (doubled == 1)
            MissionManager.Instance.UpdateMission(MissionType.DoubleBoxReward, 1);
        if (_rewardData.price_code == "_TOKEN")
        {
            int foundTokens = _rewardData.amount;
            if (doubled == 1) foundTokens *= 2;
            MissionManager.Instance.UpdateMission(MissionType.FindDiamondInMysteryBox, foundTokens);
        }
        GsController.ConsumeMysteryBoxReward(_rewardData, doubled);
        _rewardData = null;
    }

    private void AllowToClosePopup()
    {
        // The double button appears only if a video is ready at the moment closing is unlocked.
        doubleRewardBtn.SetActive(AdMediation.Instance.IsRewardedVideoReady());
        closeBtn.SetActive(true);
        _allowToClose = true;
    }
}

/// <summary>
/// Carries the callback that runs after the popup hides. The shop passes null.
/// </summary>
public class MysteryBoxPopupPopupData
{
    public Action onDone;

    public MysteryBoxPopupPopupData(Action onDone)
    {
        this.onDone = onDone;
    }
}
