/*
 * Shows the tutorial-finished screen and runs the onClosed callback from its data after hiding.
 */
using System;
using UnityEngine;

public class TutorialDonePopup : BasePopup
{
    private Action _onClosed;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        var castedData = initData as TutorialDonePopupData;
        this._onClosed = castedData.onClosed;
    }

    public void OnButtonClose()
    {
        HidePopup(_onClosed);
    }
}

public class TutorialDonePopupData
{
    public Action onClosed;

    public TutorialDonePopupData(Action onClosed)
    {
        this.onClosed = onClosed;
    }
}
