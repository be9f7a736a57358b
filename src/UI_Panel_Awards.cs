/*
 * Awards screen that keeps two "!" badges in step with pending achievement and friend rewards, and
 * hands its tab content to a sub-category controller. Show subscribes to both reward events and
 * refreshes both badges before the base transition, and Hide removes those subscriptions, so the
 * badges only update live while the panel is open. OnShowed activates the tabs once the show
 * transition is over, and both hide paths collapse them.
 */
using UnityEngine;
using UnityEngine.UI;
using MUI;

public class UI_Panel_Awards : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;

    /// <summary>
    /// Badge root and label for achievements; the label only ever shows "!", never a count.
    /// </summary>
    public GameObject achievementsCounter;
    public Text achievementsCounterLabel;

    public GameObject friendRewardsCounter;
    public Text friendRewardsCounterLabel;

    public ViewSubCategoryController subController;
   

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.Awards;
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

        // Subscribing here and removing in Hide pairs each show with one handler, so repeated
        // show/hide cycles do not stack duplicate refreshes.
        MSingleton<AchievementManager>.Instance.onAchievementUnlocked += RefreshAchievementCounter;
        GameData.Instance.friendManager.onFriendRewardClaimed += OnFriendRewardClaimed;

        // Refreshed at once because the events only fire on later changes, not for rewards already
        // pending.
        RefreshAchievementCounter();
        RefreshFriendRewardCounter();

        MSingleton<UiTopBar>.Instance.SetVisible(true, true, false, false, false);
        base.Show();
    }

    public override void OnShowed()
    {
        // Tabs are activated only after the show transition completes.
        subController.Activate();
        base.OnShowed();
    }

    // Override to start your own animation then invoke Finish().
    public override void Hide()
    {
        subController.HideAllSubcategories();

        MSingleton<AchievementManager>.Instance.onAchievementUnlocked -= RefreshAchievementCounter;
        GameData.Instance.friendManager.onFriendRewardClaimed -= OnFriendRewardClaimed;

        base.Hide();
    }

    // Optional. Occurs when Hide is forced to complete (UIContainer.HideToEmpty, UIContainer.HideAll, UIContainer.HideViewAndReset).
    public override void HideImmediately()
    {
        subController.HideAllSubcategories();

        base.HideImmediately();
    }


    public void OnButtonBack()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    /// <summary>
    /// The success flag is ignored; the badge is recomputed from the manager's current count either
    /// way.
    /// </summary>
    void OnFriendRewardClaimed(bool succes)
    {
        RefreshFriendRewardCounter();
    }

    public void RefreshFriendRewardCounter()
    {
        if (GameData.Instance.friendManager.GetNumberReadyToClaimFriendRewards() > 0)
        {
            friendRewardsCounterLabel.text = "!";
            friendRewardsCounter.SetActive(true);
        }
        else
        {
            friendRewardsCounter.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the number of achievements ready to claim
    /// </summary>
    private void RefreshAchievementCounter()
    {
        // Any count above zero shows the badge, so 1 and 5 ready achievements look the same.
        if (MSingleton<AchievementManager>.Instance.GetNumberOfReadyToClaimAchievements() > 0)
        {
            achievementsCounterLabel.text = "!";
            achievementsCounter.SetActive(true);
        }
        else
        {
            achievementsCounter.SetActive(false);
        }
    }

    // Optional. Occurs when Hide is completed (UIContainer.HideCurrentView, UIContainer.HideContent, UIContainer.HideView).
    public override void OnHided()
    {
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);

        base.OnHided();
    }

    /// <summary>
    /// Covers the panel being destroyed while still shown, when Hide has not removed the
    /// achievement handler.
    /// </summary>
    private void OnDestroy()
    {
        MSingleton<AchievementManager>.Instance.onAchievementUnlocked -= RefreshAchievementCounter;
    }
}
