/*
 * Offers a social login and reports the result through the callback from FacebookConnectPopupData.
 * Connect shows a waiting screen and calls FBProxy.LoginToFacebook. On failure, the callback gets
 * false, the waiting screen closes and an error tooltip shows, while the popup stays open. On
 * success, GsController.ConnectUserToGSviaFB follows; when it completes, the popup hides, the
 * FB_LOGIN bonus is claimed, a tooltip shows and the callback gets true. Closing passes false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FacebookConnectPopup : BasePopup
{
    Action _dectroyWaitingScreen;
    Action<bool> _callback;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        FacebookConnectPopupData d = initData as FacebookConnectPopupData;
        _callback = d.callback;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL)
        {
            OnButtonClose();
        }
    }

    public void OnButtonClose()
    {
            HidePopup();
            _callback(false);
    }

    public void OnButtonConnect()
    {

        _dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading..");
        FBProxy.Instance.LoginToFacebook(OnLoginToFacebookDone);
    }

    private void OnLoginToFacebookDone(bool succes)
    {
        if (!succes)
        {
            _callback(false);
            _dectroyWaitingScreen();
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            return;
        }

        // facebook auth secesss, login in GSL
        GsController.ConnectUserToGSviaFB(OnPlayerConnectedToGSviaFacebook);
    }

    private void OnPlayerConnectedToGSviaFacebook()
    {
        HidePopup();
        _dectroyWaitingScreen();
        GsController.ClaimBonus(BonusCode.FB_LOGIN, null);
        PopupManager.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));
        _callback(true);
    }
}
