/*
 * Carries the callback that FacebookConnectPopup calls with the login result.
 */
using System;

public class FacebookConnectPopupData
{
    public Action<bool> callback;
    public FacebookConnectPopupData(Action<bool> callback)
    {
        this.callback = callback;
    }
}
