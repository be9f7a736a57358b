/*
 * A general dialog with a title, a message, an optional icon and up to two buttons. Init shows
 * each button only when its label text is non-empty, and stores that button's action. Pressing a
 * button hides the popup and passes the stored action to HidePopup as the after-hide callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SimplePopup : BasePopup
{
    public GameObject btnPositive;
    public GameObject btnNegative;

    public Text positiveLabel;
    public Text negativeLabel;

    public Image icon;
    public Text titleLabel;
    public Text bodyMessage;

    private Action _positiveAction;
    private Action _negativeAction;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        var castData = initData as SimplePopupData;
        titleLabel.text = castData.titleLabel;
        bodyMessage.text = castData.bodyMessage;

        // A null sprite hides the icon object, so the dialog has no empty image.
        if (castData.icon == null)
            icon.gameObject.SetActive(false);
        else
        {
            icon.sprite = castData.icon;
            icon.gameObject.SetActive(true);
        }

        // With no label the button is hidden and its action is not stored, so the field keeps
        // whatever value it already had.
        if (string.IsNullOrEmpty(castData.negativeBtnText))
        {
            btnNegative.SetActive(false);
        }
        else
        {
            negativeLabel.text = castData.negativeBtnText;
            btnNegative.SetActive(true);
            _negativeAction = castData.onNegative;
        }

        if (string.IsNullOrEmpty(castData.positiveBtnText))
        {
            btnPositive.SetActive(false);
        }
        else
        {
            positiveLabel.text = castData.positiveBtnText;
            btnPositive.SetActive(true);
            _positiveAction = castData.onPositive;
        }
    }

    public void OnButtonPositive()
    {
        HidePopup(_positiveAction);
    }

    public void OnButtonNegative()
    {
        HidePopup(_negativeAction);
    }
}

public class SimplePopupData
{
    public Action onPositive;
    public Action onNegative;

    public string positiveBtnText;
    public string negativeBtnText;

    public Sprite icon;
    public string titleLabel;
    public string bodyMessage;

    /// <summary>
    /// Note the argument order: button texts come negative first, but callbacks come positive
    /// first. Swapping them silently wires a label to the other button's action.
    /// </summary>
    public SimplePopupData(string titleLabel, string bodyMessage, Sprite icon, string negativeBtnText, string positiveBtnText, Action onPositive, Action onNegative)
    {
        this.titleLabel = titleLabel;
        this.bodyMessage = bodyMessage;
        this.icon = icon;
        this.negativeBtnText = negativeBtnText;
        this.positiveBtnText = positiveBtnText;
        this.onPositive = onPositive;
        this.onNegative = onNegative;
    }
}
