/*
 * Today's daily word, as the server sends it with the daily bonus data. The challenge is
 * available while a word is set and it has not been completed; completing it tells the server.
 */
using UnityEngine;

public class DailyChallengeManager : MSingleton<DailyChallengeManager>
{
    public string DailyMissionWord { get; private set; }
    public bool isAvailable { get; private set; }

    public void SetDailyMissionWord(string word)
    {
        DailyMissionWord = word;
        isAvailable = !string.IsNullOrEmpty(word);
    }

    public void CompleteDailyChallenge()
    {
        isAvailable = false;
        GsController.ClaimDailyMission(OnDailyChallengeClaimed);
    }

    private void OnDailyChallengeClaimed()
    {
        Debug.Log("Daily challenge claimed: " + DailyMissionWord);
    }
}
