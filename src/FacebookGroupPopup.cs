/*
 * For PL language, the open button launches the group page and leaves the popup open; otherwise it
 * only hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookGroupPopup : BasePopup
{
    public void OnButtonClose()
    {
        HidePopup();
    }

    public void OnButtonOpenUrl()
    {
        if (Language.CurrentLanguage() == LanguageCode.PL)
        {
            Application.OpenURL("https://community.example/groups/players/");
            return;
        }

        HidePopup();
    }
}
