/*
 * Asks the player to rate the game. Rate stores -1 under "rateUsCounter" and opens a store page.
 * Later, or Escape outside the tutorial, stores 0 instead.
 */
using UnityEngine;

public class RateUsPopup : BasePopup
{
    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL)
            OnButtonLater();
    }

    public void OnButtonRate()
    {
        PlayerPrefs.SetInt("rateUsCounter", -1);

        // Android gets the Android store page; every other platform gets the other store link.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.JalnoMex.Overspin");
        }
        else//iphone
        {
            Application.OpenURL("https://itunes.apple.com/us/app/overspin/id1268526864?ls=1&mt=8");
        }

        HidePopup();
    }

    public void OnButtonLater()
    {
        PlayerPrefs.SetInt("rateUsCounter", 0);

        HidePopup();
    }
}


// data
public class RateUsPopupData
{
}
