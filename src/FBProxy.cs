/*
 * Wraps the Facebook SDK for the rest of the game: initialization and app activation, sign-in
 * with read permissions, copying the signed-in user's token and name into GameData, profile
 * pictures from the Graph API, the friend invite dialog and the share dialog.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FBProxy : MSingleton<FBProxy>
{
    /// <summary>
    /// Side in pixels of the square profile pictures asked of the Graph API; it is used for both
    /// width and height.
    /// </summary>
    private const int _pictureSize = 128;

    /// <summary>
    /// Only read permissions are asked at sign-in: the public profile and the friend list.
    /// </summary>
    private static readonly List<string> _readPermissions = new List<string>() { "public_profile", "user_friends" };

    public static bool IsFbInitialized()
    {
        return FB.IsInitialized;
    }

    public static bool IsFbLoginedIn()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// The callback runs whether or not initialization succeeded, and runs at once when the SDK is
    /// already initialized, so callers must check IsFbInitialized themselves.
    /// </summary>
    public void InitFacebook(Action onInitialized)
    {
        if (FB.IsInitialized)
        {
            onInitialized?.Invoke();
            return;
        }

        FB.Init(delegate
        {
            if (!FB.IsInitialized)
            {
                Debug.LogError("Failed to initialize the Facebook SDK");
            }
            onInitialized?.Invoke();
        });
    }

    /// <summary>
    /// Before the SDK is initialized this does nothing; it is not retried later.
    /// </summary>
    public void InitializeFbAnalytics()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Copies the signed-in user's access token and name into GameData at once; GsController reads
    /// them right after.
    /// </summary>
    public void SetUserToken()
    {
        AccessToken token = AccessToken.CurrentAccessToken;
        Profile profile = FB.Mobile.CurrentProfile();
        GameData.facebookToken = token != null ? token.TokenString : null;
        GameData.facebookUserName = profile != null ? profile.Name : null;
    }

    public void LoginToFacebook(Action<bool> callback)
    {
        if (!FB.IsInitialized)
        {
            // Login waits for initialization and then calls itself again.
            InitFacebook(() => LoginToFacebook(callback));
            return;
        }

        FB.LogInWithReadPermissions(_readPermissions, delegate(ILoginResult result)
        {
            // Success needs all three: no error text, no cancellation and a logged-in SDK. Only
            // then are the token and name copied into GameData.
            bool success = string.IsNullOrEmpty(result.Error) && !result.Cancelled && FB.IsLoggedIn;
            if (success)
            {
                SetUserToken();
            }
            else
            {
                Debug.Log("Facebook login failed: " + (result.Cancelled ? "cancelled" : result.Error));
            }
            callback?.Invoke(success);
        });
    }

    public void GetUserProfilePicture(string id, Action<string, Texture2D> callback)
    {
        // For id 123 the query is "/123/picture?type=square&width=128&height=128".
        string query = "/" + id + "/picture?type=square&width=" + _pictureSize + "&height=" + _pictureSize;
        FB.API(query, HttpMethod.GET, delegate(IGraphResult result)
        {
            Texture2D picture = result.Texture;
            // On an error or a missing texture the default avatar is passed instead. The id goes
            // back with the picture so a caller waiting on several answers can tell them apart.
            if (!string.IsNullOrEmpty(result.Error) || picture == null)
            {
                Debug.Log("Can't download the profile picture of " + id + ": " + result.Error);
                picture = MSingleton<GameData>.Instance.defaultProfileAvatar;
            }
            callback?.Invoke(id, picture);
        });
    }

    public void OpenInviteDialog()
    {
        // Before initialization the dialog is not opened and the caller is not told.
        if (!FB.IsInitialized)
        {
            return;
        }

        FB.AppRequest("Come and play with me!", title: "Invite friends", callback: delegate(IAppRequestResult result)
        {
            Debug.Log("Facebook invite: " + (string.IsNullOrEmpty(result.Error) ? result.RawResult : result.Error));
        });
    }

    public void OpenFbSharePopup()
    {
        if (!FB.IsInitialized)
        {
            return;
        }

        // The shared link is the store page in ConstData.PLAYSTORE_URL; the outcome is only
        // logged.
        FB.ShareLink(new Uri(ConstData.PLAYSTORE_URL), "Play with me!", "Can you beat my score?", callback: delegate(IShareResult result)
        {
            Debug.Log("Facebook share: " + (string.IsNullOrEmpty(result.Error) ? result.RawResult : result.Error));
        });
    }
}
