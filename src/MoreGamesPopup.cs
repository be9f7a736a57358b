/*
 * Lists cross-promoted games, one button per entry from GetListOfAvailableGames(true). Each button
 * gets the store link for the running platform: the Play Store URL on Android and the iOS URL
 * elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesPopup : BasePopup
{
    public UI_MoreGamesButton moreGamesBtnPrefab;
    public Transform moreGamesContainer;

    public bool isHiding = false;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        foreach (var entry in  PribeNex.CrossPromotionManager.Instance.GetListOfAvailableGames(true))
        {
            var url = Application.platform == RuntimePlatform.Android ? entry.playstoreUrl : entry.iosUrl;
            var new_more_games_button = Instantiate(moreGamesBtnPrefab, moreGamesContainer);
            new_more_games_button.Init(entry.gameBanner, url, entry.name);
        }
    }

    private void Update()
    {
        if (!isHiding && Input.GetKeyDown(KeyCode.Escape))
        {
            // Setting isHiding first keeps later Escape presses from calling OnButtonClose again
            // while the popup hides.
            isHiding = true;
            OnButtonClose();
        }
    }

    public void OnButtonClose()
    {
        HidePopup();
    }
}
