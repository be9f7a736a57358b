/*
 * Hall of fame panel: on enable it requests 10 entries from the hall-of-fame leaderboard unless a
 * request is pending. The callback instantiates one row per result, fades the canvas in, and
 * records every spawned object so OnDisable can destroy them when no request is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubPanelHallOfFame : MonoBehaviour
{
    public GameObject seperator;
    public GameObject loadingIndicator;
    public Transform container;
    public GameObject entryPrefab;
    public ScrollRect scroll;
    public CanvasGroup canvas;

    private bool _isDownloading;
    private readonly List<GameObject> _currentEntries = new List<GameObject>();

    void OnEnable()
    {
        //hiacked
        scroll.verticalNormalizedPosition = 0;

        if (!_isDownloading)
        {
            loadingIndicator.SetActive(true);
            GsController.GetLeaderboard("_HALL_OF_FAME_LEADERBOARD", 10, 1, OnLeadetboardDownloaded);
            _isDownloading = true;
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

    void OnLeadetboardDownloaded(List<LeaderboardEntry> entries)
    {
        if (!gameObject.activeSelf)
        {
            _isDownloading = false;
            return;
        }

        var index = 0;

        foreach (var entry in entries)
        {
            index++;

            // index is raised before the check, so the separator lands after the tenth row and
            // before the eleventh; with 10 entries requested it only shows if more come back.
            if (index == 11)
            {
                _currentEntries.Add(Instantiate(seperator, container));
            }

            var go = Instantiate(entryPrefab, container);
            go.GetComponent<UiLeaderboardEntry>().Init(entry);
            _currentEntries.Add(go);
        }

        loadingIndicator.SetActive(false);
        _isDownloading = false;

        StartCoroutine("AnimateCanvas");
    }

    /// <summary>
    /// Waits 0.2 seconds, then raises alpha linearly from 0 over LEADERBOARD_ALPHA_ANIMATION_TIME
    /// using frame time, and sets exactly 1 at the end because the last loop step stops short of
    /// it.
    /// </summary>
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
