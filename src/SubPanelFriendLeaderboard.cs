/*
 * Friend leaderboard panel. On enable it shows a placeholder list if the player is not socially
 * logged in; otherwise it requests friend leaderboard data once, and the callback instantiates one
 * row per result, shows the empty-state object when there are none, and fades the canvas in. On
 * disable it destroys the spawned rows unless a request is pending and makes the canvas
 * transparent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubPanelFriendLeaderboard : MonoBehaviour
{
    public GameObject fakeFriendList;
    public GameObject loadingIndicator;
    public GameObject noFriendsObject;
    public Transform container;
    public GameObject entryPrefab;
    public ScrollRect scroll;

    public CanvasGroup canvas;

    private List<GameObject> _currentEntries = new List<GameObject>();
    private bool _isDownloading;

    void OnEnable()
    {
        //hiacked
        scroll.verticalNormalizedPosition = 0;

        var isGsLogged = MSingleton<GameData>.Instance.isSocial;
        fakeFriendList.SetActive(!isGsLogged);

        if (isGsLogged)
        {
            // The flag stops a second request when the panel is re-enabled before the first answer
            // arrives.
            if (!_isDownloading)
            {
                loadingIndicator.SetActive(true);
                GsController.GetFriendLeaderBoardData(OnFriendDownloaded);
                _isDownloading = true;
            }
        }
    }

    void OnDisable()
    {
        //cleanup
        if (!_isDownloading)
        {
            foreach (var ui in _currentEntries)
            {
                Destroy(ui);
            }
        }

        StopCoroutine("AnimateCanvas");
        canvas.alpha = 0f;
    }

    void OnFriendDownloaded(List<LeaderboardEntry> entries)
    {
        // If the panel was closed while waiting, the result is dropped and the flag cleared so the
        // next enable asks again.
        if (!gameObject.activeSelf)
        {
            _isDownloading = false;
            return;
        }

        if (entries == null || entries.Count == 0)
        {
            noFriendsObject.SetActive(true);
        }
        else
        {
            noFriendsObject.SetActive(false);
        }

        if (entries != null)
        {
            foreach (var entry in entries)
            {
                var GO = Instantiate(entryPrefab, container);
                GO.GetComponent<UiLeaderboardEntry>().Init(entry);

                _currentEntries.Add(GO);
            }
        }

        loadingIndicator.SetActive(false);
        _isDownloading = false;
        StartCoroutine("AnimateCanvas");
    }

    IEnumerator AnimateCanvas()
    {
        yield return new WaitForSeconds(0.2f);

        var elapsedTime = 0f;

        while (elapsedTime < ConstData.LEADERBOARD_ALPHA_ANIMATION_TIME)
        {
            canvas.alpha = Mathf.Lerp(0f, 1.0f, elapsedTime / ConstData.LEADERBOARD_ALPHA_ANIMATION_TIME);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        canvas.alpha = 1f;
    }
}
