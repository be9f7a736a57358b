/*
 * Runs the login scene. It starts a fade, the menu music and a sped-up sky animation, then waits
 * for the backend service to become available. Next it initializes Facebook and connects through a
 * Facebook session or the device. Build scene 2 loads only after both the connection callback and
 * a 2.5-second realtime delay have finished, so the intro animation plays out first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginController : MSingleton<LoginController>
{
    public Animator skyAnimator;

    private bool isInitAnimationDone = false;

    void Start()
    {
        skyAnimator.speed = 3.5f;

        isInitAnimationDone = false;

        MSingleton<FadeScreenController>.Instance.FadeOut(null, true);

        StartCoroutine("InitializeBackendCorutine");
        MSingleton<SoundManager>.Instance.PlayMainMusic(PribeNex.Sfx_MainMusic.Menu);

        StartCoroutine("LoginAnimationCoolDown");
    }

    IEnumerator LoginAnimationCoolDown()
    {
        yield return new WaitForSecondsRealtime(2.5f);
        isInitAnimationDone = true;
    }

    IEnumerator InitializeBackendCorutine()
    {
        int connectionTimeOut = ConstData.GS_INIT_TIMEOUT;

        // Polls once per second while counting GS_INIT_TIMEOUT down. When the count reaches zero
        // it shows error popup E16 and stops, so a timeout of 10 gives up after about 10 seconds.
        while (!GsController.IsAvailable)
        {
            yield return new WaitForSeconds(1.0f);
            --connectionTimeOut;
            if (connectionTimeOut == 0)
            {
                MSingleton<PopupManager>.Instance.CreatePopup<ErrorPopupData>(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E16));
                yield break;
            }
        }

        ChoseLoginMethod();
    }

    private void ChoseLoginMethod()
    {
        if (FBProxy.IsFbInitialized())
        {
            MSingleton<FBProxy>.Instance.InitializeFbAnalytics();
            OnFacebookInitialized();
        }
        else
        {
            MSingleton<FBProxy>.Instance.InitFacebook(OnFacebookInitialized);
        }
    }

    void OnFacebookInitialized()
    {
        MSingleton<FBProxy>.Instance.InitializeFbAnalytics();

        // An existing Facebook login is preferred; otherwise the device identity is used to
        // connect.
        if (FBProxy.IsFbLoginedIn())
        {
            LoginWithFacebook();
        }
        else
        {
            LoginWithDevice();
        }
    }

    void LoginWithDevice()
    {
        GsController.ConnectUserToGSviaDevice(OnConnected);
    }

    void LoginWithFacebook()
    {
        MSingleton<FBProxy>.Instance.SetUserToken();
        GsController.ConnectUserToGSviaFB(OnConnected);
    }

    void OnConnected()
    {
        // Retries every second until the realtime animation delay has set the flag.
        if (!isInitAnimationDone)
        {
            Invoke("OnConnected", 1f);
            return;
        }
        MSingleton<FadeScreenController>.Instance.FadeIn(LoadGameLevel, true);
    }

    void LoadGameLevel()
    {
        SceneManager.LoadScene(2);
    }
}
