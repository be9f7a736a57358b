/*
 * Gives the player four seconds to revive after a death. Once shown, the ReviveBar coroutine
 * drains the bar from full to empty, and hides with the cancel callback when time runs out. A
 * revive paid in tokens, or by a completed rewarded video, stops the countdown and hides with the
 * revive callback. The video option appears only while the revive count is below
 * RemoteData.MAX_VDO_REVIVES and a video is ready. isPaused freezes the countdown while an ad
 * plays.
 */
using System;
using System.Collections;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : BasePopup
{
    public Image bar;


    /// <summary>
    /// Seconds spent in the countdown. The bar is empty and the popup closes once this reaches 4.
    /// </summary>
    float elapsedTime;

    Action _closeWaitingScreen;
    public int tokenPrice;
    public Button reviveButton;
    public Text revivePriceLabel;
    public Text gemsLabel;
    public Text coinLabel;
    private Action _onRevive, _onCancelRevive;

    public bool isPaused = false;
    public GameObject adsReviveBtn;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        var castedData = initData as RevivePopupData;
        revivePriceLabel.text = castedData.tokenPrice.ToString();

        gemsLabel.text = GameData.Instance.currencies.Tokens.ToString();
        coinLabel.text = GameData.Instance.currencies.Coins.ToString();
        adsReviveBtn.SetActive(castedData.numberOfReviwes < RemoteData.MAX_VDO_REVIVES && AdMediation.Instance.IsRewardedVideoReady());
        this.tokenPrice = castedData.tokenPrice;
        this._onRevive = castedData.onRevive;
        this._onCancelRevive = castedData.onCacnel;
    }

    public void OnBtnRevive()
    {
        // Only acts while isShowed is set, so taps outside the shown state are ignored.
        if (isShowed)
        {
            if (tokenPrice <= GameData.Instance.currencies.Tokens)
            {
                Fasade.Instance.sesionStats.OnPlayerRevivedBy(ReviveMethod.Gem);
                // Stopped by name because it was started by name in OnShowed. Without this, the
                // countdown would later also hide the popup with the cancel callback.
                StopCoroutine("ReviveBar");
                HidePopup(_onRevive);
                // The first argument is tokens and the second coins, matching the coin-only call
                // in the mystery box shop item.
                GsController.ConsumeCurrency(tokenPrice, 0);
                AnalyticsManager.Event_OnRevive(tokenPrice);
            }
            else
            {
                PopupManager.Instance.CreateTooltip(Language.Get("__NO_MONEY_GEM"));
            }
        }
    }

    public void OnButtonWatchAdToRevive()
    {
        // Ad mediation logic
        isPaused = true;
        _closeWaitingScreen = PopupManager.Instance.CreateWaitingPopup();
        AdMediation.Instance.ShowRewardBasedVideo(OnVdoClosed, OnRewardedVdoDone);
    }

    private void OnVdoClosed()
    {
        isPaused = false;
        if (_closeWaitingScreen != null)
            _closeWaitingScreen();
    }

    private void OnRewardedVdoDone()
    {
        AnalyticsManager.OnPlayerWatchedAdDuringRevive();
        StopCoroutine("ReviveBar");
        Fasade.Instance.sesionStats.OnPlayerRevivedBy(ReviveMethod.VdoAd);
        HidePopup(_onRevive);
    }

    public override void OnShowed()
    {
        base.OnShowed();
        // Reset on every showing, so each countdown starts from a full bar.
        elapsedTime = 0;
        StartCoroutine("ReviveBar");
    }

    void Update()
    {
        if (isShowed && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBtnCancelRevive();
        }
    }

    /// <summary>
    /// Does not close the popup directly. Each press pushes the countdown one second forward, even
    /// while paused.
    /// </summary>
    public void OnBtnCancelRevive()
    {
        if (isShowed)
        {
            // Example: at 1.5 s the bar shows 0.625. A press moves elapsedTime to 2.5, so the next
            // frame shows 0.375. Four presses from the start end the countdown.
            elapsedTime = elapsedTime + 1;
        }
    }

    IEnumerator ReviveBar()
    {
        float overTime = 4f;
        while (elapsedTime < overTime)
        {
            if (!isPaused)
            {
                // Fill is computed before elapsedTime advances, so the first frame always shows a
                // full bar.
                bar.fillAmount = Mathf.Lerp(1, 0, elapsedTime / overTime);
                elapsedTime += Time.deltaTime;
            }
            yield return null;
        }
        // The loop can exit before fill reaches zero, so the bar is emptied explicitly before the
        // cancel callback runs.
        bar.fillAmount = 0;
        HidePopup(_onCancelRevive);
    }
}

public class RevivePopupData
{
    public int tokenPrice, numberOfReviwes;
    public Action onRevive;
    public Action onCacnel;
}
