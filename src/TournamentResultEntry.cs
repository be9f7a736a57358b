/*
 * Fills one tournament result row from a leaderboard entry: name, score, country flag and, when
 * the entry has a Facebook id, a profile picture that arrives later; after showDelay seconds the
 * row plays the popup sound, and the rank-1 row also starts the UI confetti.
 */
using System;
using System.Collections;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

public class TournamentResultEntry : MonoBehaviour
{
    public Text playerName;
    public Text playerScore;
    public RawImage playerAvatar;
    public Image countryFlag;
    private bool _isWinner = false;

    public void Init(LeaderboardEntry entry, float showDelay)
    {
        playerName.text = entry.userName;
        playerScore.text = entry._SCORE.ToString();
        this.countryFlag.sprite = GameData.Instance.GetFlag(entry.country);
        // ShowDelayed is started before _isWinner is set below, but it reads the flag only after
        // its wait, so the winner row still gets its confetti.
        this.StartCoroutine("ShowDelayed", showDelay);

        // we load the fb profile picture
        if (entry.externalIds != null && !String.IsNullOrEmpty(entry.externalIds.FB))
            GameData.Instance.GetUserProfilePicture(entry.externalIds.FB, (s, texture) =>
            {
                this.playerAvatar.texture = texture;
            });

        // if the player is the winner - set to true
        if (entry.rank == 1)
            this._isWinner = true;

    }

    IEnumerator ShowDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);

        if (_isWinner)
            Fasade.Instance.fxController.PlayUiComfetti();
    }
}
