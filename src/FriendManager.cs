/*
 * Keeps the friend list and each friend's run count. SetFriends replaces the list and raises
 * onFriendListUpdated. SetFriendsRunData fills runsSinceLastClaim from server GSData rows, matched
 * to friends by gsId. GetNumberReadyToClaimFriendRewards counts the friends at or above
 * FRIEND_REWARD_RUNS. A claim goes to GsController, and its outcome returns through
 * onFriendRewardClaimed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendManager {
    public System.Action onFriendListUpdated;
    public System.Action<bool> onFriendRewardClaimed;

    public List<Friend> friends = new List<Friend>();

    #region EXTERNAL METHODS
    public void ClaimFriendReward(string gsId) {
        // GsController reports the result to OnRewardClaimed, which passes the flag to
        // onFriendRewardClaimed when a listener is set.
        GsController.ClaimFriendReward(gsId, OnRewardClaimed);
    }

    void OnRewardClaimed(bool succes) {
        if(onFriendRewardClaimed != null) {
            onFriendRewardClaimed(succes);
        }
    }

    public List<string> GetListOfFriendGsIds() {
        List<string> result = new List<string>();

        foreach (var friend in friends) {
            result.Add(friend.gsId);
        }

        return result;
    }

    public void SetFriends(List<Friend> newFriends) {
        // Clear empties the old list object before the reference is swapped, so anyone still
        // holding the previous list sees it empty.
        friends.Clear();
        friends = newFriends;

        if(onFriendListUpdated != null) {
            onFriendListUpdated();
        }
    }

    public void SetFriendsRunData(List<GameSparks.Core.GSData> responseData) {
        if (responseData == null || responseData.Count == 0) {
            return;
        }

        foreach (var data in responseData) {
            var gsID = data.GetString("friendID");

            // SingleOrDefault throws when two friends share a gsId, and rows whose id matches no
            // friend are skipped.
            var friend = friends.SingleOrDefault(o => o.gsId == gsID);

            if (friend != null) {
                long lastNumberOfRuns = data.GetNumber("lastNumberOfRuns").GetValueOrDefault(0);
                // For example, numberOfRuns 55 and lastNumberOfRuns 10 give 45. A missing field
                // reads as 0, and a negative difference is clamped to 0.
                long numberOfRuns = data.GetNumber("numberOfRuns").GetValueOrDefault(0) - lastNumberOfRuns;
                if (numberOfRuns < 0) {
                    numberOfRuns = 0;
                }
                friend.runsSinceLastClaim = numberOfRuns;
            }
        }
    }

    public int GetNumberReadyToClaimFriendRewards() {
        int result = 0;
        foreach (var item in friends) {
            if (item.runsSinceLastClaim >= ConstData.FRIEND_REWARD_RUNS) {
                result++;
            }
        }

        return result;
    }

    #endregion
}
