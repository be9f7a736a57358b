/*
 * Settings panel that shows the sign-in state, user ID and remote settings ID, and lets the player
 * switch quality, language and tutorial state or open external pages. Quality buttons and their
 * label are rebuilt from QualityManager after each change. Facebook login chains a login callback
 * into a game-server connection, sharing one waiting-popup closer, and ends by claiming the login
 * bonus and returning to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Settings : MUI.MView<UIGamePlayPanel>
{
	public UI_GamePlayManager uiManager;
	private System.Action _dectroyWaitingScreen;
	public Text remoteSettingsIDLabel;
	public Text uidLabel;
	public Text qualityLabel;

	public Button lowQuality;
	public Button highQuality;
	public GameObject socialLoginBtn;
	public GameObject quitBtn;

	public override UIGamePlayPanel Type => UIGamePlayPanel.Settings;

	/// <summary>
	/// Escape acts as Back except during a show or hide transition.
	/// </summary>
	private void Update()
	{
		if ( !isInTransition )
		{
			if ( Input.GetKeyDown(KeyCode.Escape) )
			{
				OnButtonBack();
			} 
		}
	}
	
	public void OnButtonBack()
	{
		uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
	}
	
	public override void Show()
	{
		MSingleton<UiTopBar>.Instance.SetUiBackground(true);
		MSingleton<UiTopBar>.Instance.SetVisible(
			coin:true,token:true, shield:false, multiplier:false,doubleCoins:false);
		base.Show();
		// The label is a 1 or 0 sign-in flag followed by the user ID, so a signed-in user abc123
		// shows 1abc123.
		string signedIn = (MSingleton<GameData>.Instance.isSocial) ? "1" : "0";
		uidLabel.text = signedIn + GameData.gsUserID;
		// The login button appears only for users not yet signed in socially. Quit appears only on
		// Android.
		socialLoginBtn.SetActive(!MSingleton<GameData>.Instance.isSocial);
		quitBtn.SetActive(Application.platform == RuntimePlatform.Android);
		remoteSettingsIDLabel.text = RemoteData.REMOTE_SETTINGS_ID;
	}

	public override void OnShowed()
	{
		base.OnShowed();
		RefreshQualityLabel();
	}

	/// <summary>
	/// Disables the button for the active profile so only the other one can be pressed. Any profile
	/// other than High is shown as low.
	/// </summary>
	void RefreshQualityLabel()
	{
		if (MSingleton<QualityManager>.Instance.curerentQualityProfile == QualityProfile.High)
		{
			qualityLabel.text = Language.Get("__QUALITY_SETTINGS") + ": " + Language.Get("__HIGH");
			highQuality.interactable = false;
			lowQuality.interactable = true;
		}
		else
		{
			qualityLabel.text = Language.Get("__QUALITY_SETTINGS") + ": " + Language.Get("__LOW");
			highQuality.interactable = true;
			lowQuality.interactable = false;
		}
	}

	public void OnButtonReloadGame()
	{
		MSingleton<Fasade>.Instance.gamePlayManager.ReloadGame();
	}
	
	/// <summary>
	/// The label and buttons are refreshed right after switching so they match the new profile.
	/// </summary>
	public void OnButtonLowQuality()
	{
		MSingleton<QualityManager>.Instance.SetQuality(QualityProfile.Low);
		 RefreshQualityLabel();
	}
	
	public void OnButtonHighQuality()
	{
		MSingleton<QualityManager>.Instance.SetQuality(QualityProfile.High);
		 RefreshQualityLabel();
	}
	
	public void OnButtonQuit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Resets tutorial progress, then returns to the main menu.
	/// </summary>
	public void OnBtnReplyTutorial()
	{
		MSingleton<TutorialManager>.Instance.ResetTutorial();
		OnButtonBack();
	}
	
	/// <summary>
	/// The tooltip text is fetched after the switch, so it appears in the newly chosen language.
	/// </summary>
	public void SetLanguage(string code)
	{
		Language.SwitchLanguage(code);
		MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__LANGUAGE_CHANGED"));
		OnButtonBack();
	}
	

	public override void OnHided()
	{
		MSingleton<UiTopBar>.Instance.SetUiBackground(false);
		base.OnHided();
	}
	
	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("https://studio.example/game/");
	}  
	public void OpenFacebookPage()
	{
		Application.OpenURL("https://www.facebook.com/ExampleStudioGame/");
	} 
	public void OpenSupportPage()
	{
		Application.OpenURL("https://studio.example/support/");
	}
	public void OpenInstagramPage()
	{
		Application.OpenURL("https://www.instagram.com/examplestudio/");
	}
	


	/// <summary>
	/// The closer is kept for the callbacks. It is invoked on login failure with an error tooltip,
	/// or after the game-server connection, which also claims the login bonus.
	/// </summary>
	public void FacebookLogIn()
	{
		_dectroyWaitingScreen = MSingleton<PopupManager>.Instance.CreateWaitingPopup("");
		MSingleton<FBProxy>.Instance.LoginToFacebook(OnLoginToFacebookDone);
	}
	
	
	/// <summary>
	/// A failed login stops here. Success keeps the popup until the game-server connection reports
	/// back.
	/// </summary>
	void OnLoginToFacebookDone(bool succes)
	{
		if (!succes)
		{
			_dectroyWaitingScreen.Invoke();
			MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
			return;
		}
		GsController.ConnectUserToGSviaFB(OnPlayerConnectedToGSviaFacebook);
	}
	
	void OnPlayerConnectedToGSviaFacebook()
	{
		
		_dectroyWaitingScreen.Invoke();
		GsController.ClaimBonus(BonusCode.FB_LOGIN);
		MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));
		uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
	}
}
