/*
 * One friend reward row. Initialize shows the friend's name, the ready-to-claim state once their
 * runs since the last claim reach the required count or a progress bar with a runs/required label
 * otherwise, and requests the profile picture. Claiming shows a waiting popup, listens for the
 * friend manager's claim result and sends the claim; the result handler stops listening, closes
 * the popup and on success resets the row to zero progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FriendRewardEntry : MonoBehaviour
{
    public Text userName;
    public Text amountLabel;
    public RawImage avatar;
    public GameObject inProgress;
    public GameObject readyToClaim;
    public Image progressBar;

    private Friend _friend;
    private UI_Panel_Awards _awardsPanel;
    private bool isReadyToClaim;

    private System.Action _waitingScreenDestroy;

    public void Initialize(Friend friend, UI_Panel_Awards awardsPanel)
    {
        _awardsPanel = awardsPanel;
        _friend = friend;

        userName.text = friend.name;

        //Reward conditions
        if (friend.runsSinceLastClaim >= ConstData.FRIEND_REWARD_RUNS)
        {
            readyToClaim.SetActive(true);
            isReadyToClaim = true;
        }
        else if (friend.runsSinceLastClaim >= 0)
        {
            // For example 3 runs with a required count of 10 give the label 3/10 and a bar of 0.3.
            amountLabel.text = friend.runsSinceLastClaim + "/" + ConstData.FRIEND_REWARD_RUNS;
            progressBar.fillAmount = friend.runsSinceLastClaim / (float)ConstData.FRIEND_REWARD_RUNS;
            inProgress.SetActive(true);
        }
        else
        {
            // Reached only for a negative run count, which shows as zero progress.
            progressBar.fillAmount = 0f;
            amountLabel.text = "0/" + ConstData.FRIEND_REWARD_RUNS;
            inProgress.SetActive(true);
        }

        MSingleton<GameData>.Instance.GetUserProfilePicture(_friend.fbID, OnAvatarDownloaded);
    }

    private void OnAvatarDownloaded(string fbID, Texture2D texture)
    {
        //check id
        if (fbID == _friend.fbID)
        {
            avatar.texture = texture;
        }
    }

    public void OnButtonClaim()
    {
        if (isReadyToClaim)
        {
            _waitingScreenDestroy = MSingleton<PopupManager>.Instance.CreateWaitingPopup("Loading...", false);
            MSingleton<GameData>.Instance.friendManager.onFriendRewardClaimed += OnRewardClaimed;
            MSingleton<GameData>.Instance.friendManager.ClaimFriendReward(_friend.gsId);
        }
        else
        {
            // Pressing claim on a row that is not ready removes the row.
            Destroy(gameObject);
        }
    }

    private void OnRewardClaimed(bool succes)
    {
        // Unsubscribing first makes this row react to one result per claim.
        MSingleton<GameData>.Instance.friendManager.onFriendRewardClaimed -= OnRewardClaimed;

        if (_waitingScreenDestroy != null)
        {
            _waitingScreenDestroy();
        }

        if (succes)
        {
            _friend.runsSinceLastClaim = 0;
            MSingleton<PopupManager>.Instance.CreateTooltip("+500 " + Language.Get("__COINS"));

            MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.PurchaseComplete);

            _awardsPanel.RefreshFriendRewardCounter();
        }
        else
        {
            return;
        }

        progressBar.fillAmount = 0f;
        amountLabel.text = "0/" + ConstData.FRIEND_REWARD_RUNS;
        inProgress.SetActive(true);
        readyToClaim.SetActive(false);
    }
}
