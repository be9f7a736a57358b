using MUI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Contest : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;

    public ViewSubCategoryController subController;

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.Contest;
        }
    }

    private void Update()
    {
        // Esc / Android Back button.
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonBack();
        }
    }

    // Override to start your own animation then invoke Finish().
    public override void Show()
    {
        MSingleton<UiTopBar>.Instance.SetUiBackground(true);
        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, false);
        base.Show();
    }

    public override void OnShowed()
    {
        subController.Activate();
        base.OnShowed();
    }

    public void OnButtonBack()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    // Override to start your own animation then invoke Finish().
    public override void Hide()
    {
        subController.HideAllSubcategories();
        base.Hide();
    }

    // Optional. Occurs when Hide is forced to complete (UIContainer.HideToEmpty, UIContainer.HideAll, UIContainer.HideViewAndReset).
    public override void HideImmediately()
    {
        subController.HideAllSubcategories();
        base.HideImmediately();
    }

    // Optional. Occurs when Hide is completed (UIContainer.HideCurrentView, UIContainer.HideContent, UIContainer.HideView).
    public override void OnHided()
    {
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        base.OnHided();
    }
}
