/*
 * Global leaderboard panel built on a fixed list of pre-placed entry widgets. On enable it
 * requests the top 30 of the global leaderboard unless a request is pending; the callback fills
 * the widgets in order, hides the loading indicator and fades the canvas in. On disable the
 * widgets are hidden, unless a request is still pending, and the canvas is made transparent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubPanelGlobalLeaderboard : MonoBehaviour
{
    public List<UiLeaderboardEntry> currentEntries = new List<UiLeaderboardEntry>();
    public GameObject loadingIndicator;
    public ScrollRect scroll;

    public CanvasGroup canvas;

    private bool _isDownloading;

    void OnEnable()
    {
        //hiacked
        scroll.verticalNormalizedPosition = 0;

        if (!_isDownloading)
        {
            loadingIndicator.SetActive(true);
            GsController.GetLeaderboard("_GLOBAL_LEADERBOARD", 30, 1, OnLeadetboardDownloaded);
            _isDownloading = true;
        }
    }

    void OnDisable()
    {
        //cleanup
        if (!_isDownloading)
        {
            foreach (var entry in currentEntries)
            {
                entry.Hide();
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

        // Result i fills currentEntries[i], so the list must hold at least as many widgets as the
        // 30 requested results; widgets past the returned count are left untouched.
        foreach (var globalEntry in entries)
        {
            currentEntries[index].Init(globalEntry);
            index++;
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
