/*
 * Supplies promoted games from the gamesData asset in two ways: a per-platform list of store
 * entries, optionally shuffled, and a round-robin sequence of entries that carry a video clip.
 * Start builds the video list once, so GetNextVideoAd relies on Start having run. One hard-coded
 * bundle ID is left out of both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace PribeNex
{
    public class CrossPromotionManager : MSingleton<CrossPromotionManager>
    {
        private int                 _currentVideoAdIndex;
        private readonly List<MoreGamesEntry>    _videoAds    = new List<MoreGamesEntry>();

        public  CrossPlatformGamesScriptable gamesData;

        void Start()
        {
            // The starting index comes from PlayerPrefs with -1 as the default, so on a fresh
            // install the first GetNextVideoAd call returns entry 0.
            _currentVideoAdIndex = PlayerPrefs.GetInt("_currentVideoAdIndex", -1);
            foreach (var entry in gamesData.gamesEntries)
            {
                if (entry.videoAd != null && entry.bundleID != "com.JalnoMex.Overspin")
                {
                    _videoAds.Add(entry);
                }
            }
        }

        public List<MoreGamesEntry>  GetListOfAvailableGames(bool randomized)
        {
            var resultList = new List<MoreGamesEntry>();
            foreach (var entry in gamesData.gamesEntries)
            {
                // Android reads playstoreUrl; every other platform, the editor included, reads
                // iosUrl, and entries missing that URL are skipped.
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (!string.IsNullOrEmpty(entry.playstoreUrl) && entry.bundleID != "com.JalnoMex.Overspin")
                    {
                        resultList.Add(entry);
                    }
                }
                else
                    if (!string.IsNullOrEmpty(entry.iosUrl) && entry.bundleID != "com.JalnoMex.Overspin")
                    {
                        resultList.Add(entry);
                    }
            }

            if (randomized)
            {
                // Knuth shuffle algorithm :: courtesy of Wikipedia :)
                for (int t = 0; t < resultList.Count - 1; t++)
                {
                    MoreGamesEntry tmp = resultList[t];
                    int r = Random.Range(t, resultList.Count);
                    resultList[t] = resultList[r];
                    resultList[r] = tmp;
                }
            }


            return resultList;
        }

        public MoreGamesEntry GetNextVideoAd()
        {
            if (_videoAds.Count == 0) return null;
            // Steps forward and wraps: with 3 videos and the index at 2, the next call sets 3,
            // wraps it to 0 and returns the first entry.
            _currentVideoAdIndex++;
            if (_currentVideoAdIndex >= _videoAds.Count)
            {
                _currentVideoAdIndex = 0;
            }
            PlayerPrefs.SetInt("_currentVideoAdIndex", _currentVideoAdIndex);

            return _videoAds[_currentVideoAdIndex];
        }
    }

    [Serializable]
    public class MoreGamesEntry
    {
        public string name;
        public string bundleID;
        public string iosUrl;
        public string playstoreUrl;
        public Sprite gameBanner;
        public UnityEngine.Video.VideoClip videoAd;
    }

}
