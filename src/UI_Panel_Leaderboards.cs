/*
 * Leaderboard screen whose tabs are run by a sub-category controller, with buttons to open the
 * contest panel, send invites and join the competition through a Facebook login. Joining is a
 * chained callback flow: a waiting popup is opened and its close action stored. A failed login
 * closes it and shows an error tooltip. A successful one connects the player to GS; when that
 * finishes the popup closes, the login bonus is claimed and the view returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using MUI;

public class UI_Panel_Leaderboards : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;
    /// <summary>
    /// Close action returned by CreateWaitingPopup; set before each login attempt and invoked on
    /// either outcome.
    /// </summary>
    System.Action _dectroyWaitingScreen;

    public ViewSubCategoryController subController;

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.LeaderBoards;
        }
    }

    private void Update()
    {
        // Esc / Android Back button.
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonBack();
        }
    }

    // Override to start your own animation then invoke Finish().
    public override void Show()
    {
        MSingleton<UiTopBar>.Instance.SetUiBackground(true);
        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, false);
        base.Show();
    }

    public override void OnShowed()
    {
        // Tabs are activated only after the show transition completes.
        subController.Activate();
        base.OnShowed();
    }

    public void OnButtonBack()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    //called from Invite banner
    public void OnButtonJoinCompetition()
    {
        // The popup must exist before the login starts, since both callbacks invoke the stored
        // close action.
        _dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...", false);

        FBProxy.Instance.LoginToFacebook(OnLoginToFacebookDone);
    }



    void OnLoginToFacebookDone(bool succes) {
        if (succes)
        {
            GsController.ConnectUserToGSviaFB(OnPlayerConnectedToGSviaFacebook);
        }
        else {
            _dectroyWaitingScreen();
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
        }
    }

    void OnPlayerConnectedToGSviaFacebook() {
        _dectroyWaitingScreen();

        // No callback is passed for the bonus claim.
        GsController.ClaimBonus(BonusCode.FB_LOGIN ,null);

        PopupManager.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));

        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    public void OnButtonOpenTournament()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Contest);
    }


    public void OnButtonInvite()
    {
        FBProxy.Instance.OpenInviteDialog();
    }


    // Override to start your own animation then invoke Finish().
    public override void Hide()
    {
        subController.HideAllSubcategories();
       
        base.Hide();
    }

    // Optional. Occurs when Hide is forced to complete (UIContainer.HideToEmpty, UIContainer.HideAll, UIContainer.HideViewAndReset).
    public override void HideImmediately()
    {
        subController.HideAllSubcategories();
        base.HideImmediately();
    }

    // Optional. Occurs when Hide is completed (UIContainer.HideCurrentView, UIContainer.HideContent, UIContainer.HideView).
    public override void OnHided()
    {
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        base.OnHided();
    }
}
