/*
 * Collects the player's nickname and hands it to the callback from SetNamePopupData. An empty
 * field only shows a tooltip. Otherwise the name is passed on, the popup hides, and time scale
 * returns to 1. SetLanguage also lets the player switch language from this popup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetNamePopup : BasePopup
{
    public InputField inputField;
    Action<string> _nameCallback;

    public void SetLanguage(string code)
    {
        Language.SwitchLanguage(code);
        // The tooltip text is fetched after switching, so it appears in the newly chosen language.
        PopupManager.Instance.CreateTooltip(Language.Get("__LANGUAGE_CHANGED"));
        // The event delegate is null when nothing has subscribed, so it is checked before
        // invoking.
        if (GlobalMessenger.OnLanguageChanged != null)
            GlobalMessenger.OnLanguageChanged();
    }

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        var castedData = initData as SetNamePopupData;
        _nameCallback = castedData.nameCallback;
    }

    public void OnClick()
    {
        // Only null or empty text is rejected. A name made of spaces is accepted.
        if (string.IsNullOrEmpty(inputField.text))
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__TYPE_YOUR_NICKNAME"));
        }
        else
        {
            _nameCallback(inputField.text);
            HidePopup();
            // Runs after the callback and the hide, returning game time to normal speed.
            Time.timeScale = 1f;
        }
    }
}

public class SetNamePopupData
{
    public Action<string> nameCallback;
    public SetNamePopupData(Action<string> nameCallback)
    {
        this.nameCallback = nameCallback;
    }
}
