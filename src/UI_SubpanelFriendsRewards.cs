/*
 * Runs the friend rewards subpanel. Each time it is enabled, it scrolls to the top and shows the
 * social or non-social view according to GameData.isSocial. For social players, it fetches reward
 * data for all friend ids through GsController behind a waiting screen, then builds one entry per
 * friend. Disabling destroys those entries and clears the list, so each enable starts empty.
 * Non-social players can join through an FBProxy login followed by
 * GsController.ConnectUserToGSviaFB, which claims the FB_LOGIN bonus and switches to the main
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_SubpanelFriendsRewards : MonoBehaviour
{
    public UI_Panel_Awards awardsPanel;
    /// <summary>
    /// _dectroyWaitingScreen serves the join flow and _currentWaitingScreen the fetch, so each flow
    /// closes its own waiting screen.
    /// </summary>
    private Action _dectroyWaitingScreen;
    public UI_GamePlayManager uiManager;

    public GameObject notSocialPlanel;
    public GameObject socialPanel;

    public UI_FriendRewardEntry entryPrefab;
    public Transform container;

    private Action _currentWaitingScreen;

    public List<UI_FriendRewardEntry> currentList = new List<UI_FriendRewardEntry>();

    public ScrollRect scroll;

    private void OnEnable()
    {

        scroll.verticalNormalizedPosition = 1;

        socialPanel.SetActive(GameData.Instance.isSocial);
        notSocialPlanel.SetActive(!GameData.Instance.isSocial);

        if (GameData.Instance.isSocial)
        {
            FetchFriendRewardData();
        }
    }

    private void FetchFriendRewardData()
    {
        _currentWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
        GsController.FetchFriendRewardsData(GameData.Instance.friendManager.GetListOfFriendGsIds(), OnFriendRewardDataDownloaded);
    }

    private void OnFriendRewardDataDownloaded(bool success)
    {
        // The waiting screen closes whether or not the fetch worked; on failure, no entries are
        // built.
        if (_currentWaitingScreen != null)
            _currentWaitingScreen();   

        if (success)
        {            
            // Friends with runsSinceLastClaim 5, 0 and 12 are listed as 12, 5, 0, and ToList takes
            // that order before any entry is created.
            foreach (Friend friend in GameData.Instance.friendManager.friends.OrderByDescending(o => o.runsSinceLastClaim).ToList())
            {
                var entry = Instantiate(entryPrefab, container);
                entry.Initialize(friend, awardsPanel);
                currentList.Add(entry);
            }
        }
    }
    private void OnDisable()
    {
        foreach (var item in currentList)
        {
            // The null check skips entries already destroyed, since a destroyed Unity object
            // compares equal to null.
            if (item != null)
                Destroy(item.gameObject);
        }
        currentList.Clear();
        
        // Resetting the scroll on both enable and disable keeps the list at its top the next time
        // it opens.
        scroll.verticalNormalizedPosition = 1;
    }

    public void OnButtonJoinCompetition()
    {
        _dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
        FBProxy.Instance.LoginToFacebook(OnLoginToFacebookDone);
    }

    private void OnLoginToFacebookDone(bool succes)
    {
        if (!succes)
        {
            _dectroyWaitingScreen();
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            return;
        }

        // facebook auth secesss, login in GSL
        GsController.ConnectUserToGSviaFB(OnPlayerConnectedToGSviaFacebook);
    }

    private void OnPlayerConnectedToGSviaFacebook()
    {
        _dectroyWaitingScreen();
        GsController.ClaimBonus(BonusCode.FB_LOGIN, null);
        PopupManager.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }


    public void OnButtonShare()
    {
        FBProxy.Instance.OpenFbSharePopup();
    }
}
