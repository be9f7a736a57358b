/*
 * Asks before quitting: Quit hides the popup with Application.Quit as the after-hide callback,
 * while Cancel or Escape (outside the tutorial) only hides.
 */
using UnityEngine;

public class QuitPopup : BasePopup
{
    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);
    }

    public void OnQuit()
    {
        HidePopup(Application.Quit);
    }

    public void OnCancel()
    {
        HidePopup();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL)
            this.HidePopup();
    }
}

// data
public class QuitPopupData
{
}
