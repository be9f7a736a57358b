/*
 * Loads and shows three Google Mobile Ads formats from one singleton component: a bottom banner, a
 * full-screen interstitial and a rewarded video. Start initializes the SDK and waits one real-time
 * second. It then requests the banner and interstitial unless ads were removed, and always
 * requests the rewarded video. Every SDK event is routed through UnityMainThreadDispatcher as a
 * coroutine. A failed load waits five seconds and requests again, and a close unmutes sound, runs
 * the caller's callback and loads the next ad. Callbacks passed to ShowInterstitial and
 * ShowRewardBasedVideo are held in fields until the matching close or reward event.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections;

namespace PribeNex
{
    /// <summary>
    /// The dispatcher must sit on the same GameObject because every ad event handler below enqueues
    /// its work on it.
    /// </summary>
    [RequireComponent(typeof(UnityMainThreadDispatcher))]
    public class AdMediation : MSingleton<AdMediation>
    {
        /// <summary>
        /// The delay before every retry after a failed load; WaitForSecondsRealtime makes it
        /// independent of Time.timeScale.
        /// </summary>
        private const int _retryToLoadInterval = 5;  // seconds

        /// <summary>
        /// Once RemoveAds sets this, banner show and hide, banner and interstitial requests, and
        /// the interstitial availability check all return early; rewarded video is unaffected.
        /// </summary>
        private bool _adsRemoved = false;
        /// <summary>
        /// Remembers a HideBanner call so that a banner which finishes loading later is hidden
        /// again in HandleBannerLoaded.
        /// </summary>
        private bool _isBannerHided = false;

        private BannerView _bannerView;
        private InterstitialAd _interstitial;
        /// <summary>
        /// The caller's action for the interstitial being shown; it runs on close, or when the
        /// interstitial is destroyed while the field is still set.
        /// </summary>
        private Action _interstitialClosedCallback;

        private RewardBasedVideoAd _rewardBasedVideo;
        private Action _onRewardedVideoClosed;
        private Action _onRewardedVideoCompleted;

        #region INIT
        private IEnumerator Start()
        {
            // AdMob Init
            MobileAds.Initialize("YOUR_ADMOB_APP_ID");

            // get the instance of the rewarded video ad
            _rewardBasedVideo = RewardBasedVideoAd.Instance;

            // register rewarded video ad events
            _rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            // request ad once AdFailedToLoad is registered
            yield return new WaitForSecondsRealtime(1f);  // A little discto to wait Config class is inited.
            // If RemoveAds is called during the one-second wait, the first banner and interstitial
            // requests are skipped here.
            if (_adsRemoved)
            {
                Debug.Log("Ads are removed...");
            }
            else
            {
                // request ads
                RequestBanner();
                RequestInterstitial();
            }

            RequestRewardBasedVideo();  // Still request this one becouse it should be always available for you.
        }

        /// <summary>
        /// All three formats share this default request, which adds no extra targeting.
        /// </summary>
        private AdRequest CreateAdRequest()
        {
            AdRequest.Builder adRequestBuilder = new AdRequest.Builder();

            return adRequestBuilder.Build();
        }
        #endregion

        /// <summary>
        /// A second call does nothing. Destroying the interstitial also runs any pending close
        /// callback, so a caller waiting on a shown interstitial still gets its callback.
        /// </summary>
        public void RemoveAds()
        {
            if (_adsRemoved) return;
            _adsRemoved = true;
            DestroyCurrentBanner();
            DestroyCurrentInterstitial();
        }

        #region BANNER
        /// <summary>
        /// With no banner yet, this returns before setting the flag, so a hide issued before the
        /// first RequestBanner does not carry over to that banner.
        /// </summary>
        public void HideBanner()
        {
            if (_bannerView == null || _adsRemoved) return;
            _isBannerHided = true;
            _bannerView.Hide();
        }

        public void ShowBanner()
        {
            if (_bannerView == null || _adsRemoved) return;
            _isBannerHided = false;
            _bannerView.Show();
        }

        /// <summary>
        /// Handlers are removed before Destroy so that a late event from the old view cannot
        /// schedule a retry or hide a replacement. Exceptions from the SDK are caught and ignored,
        /// so the caller goes on to build a new view.
        /// </summary>
        private void DestroyCurrentBanner()
        {
            if (_bannerView == null) return;
            try
            {
                _bannerView.OnAdFailedToLoad -= HandleAdFailedToLoad;
                _bannerView.OnAdLoaded -= HandleBannerLoaded; ;
                _bannerView.Hide();
                _bannerView.Destroy();
                _bannerView = null;
            }
            catch
            {

            }
        }

        private void RequestBanner()
        {
            if (_adsRemoved) return;

            string adUnitId = "unexpected_platform";

            adUnitId = "YOUR_BANNER_AD_UNIT_ID";

            DestroyCurrentBanner(); // try to destroy current banner instance before get another request, if it fails.
            // Create a 320x50 banner at the bottom of the screen.
            _bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

            // subscribe to ad failed to load event
            _bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
            _bannerView.OnAdLoaded += HandleBannerLoaded;

            // Load a banner ad.
            _bannerView.LoadAd(CreateAdRequest());
        }

        void HandleBannerLoaded(object sender, EventArgs e)
        {
            if (_isBannerHided)
            {
                _bannerView?.Hide();
            }
        }

        /// <summary>
        /// Each failure waits _retryToLoadInterval and then calls RequestBanner, which replaces the
        /// failed view. This repeats every five seconds until a load succeeds or ads are removed.
        /// </summary>
        private IEnumerator RetryBannerRequest()
        {
            yield return new WaitForSecondsRealtime(_retryToLoadInterval);
            RequestBanner();
        }

        void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(RetryBannerRequest());
        }
        #endregion

        #region INTERSTITIAL
        /// <summary>
        /// This also invokes the stored close callback and leaves the field set.
        /// HandleInterstitialClosedMainThread clears the field before it calls RequestInterstitial,
        /// so on that path the callback runs only once.
        /// </summary>
        private void DestroyCurrentInterstitial()
        {
            if (_interstitial == null) return;
            try
            {
                // unsubscribe from events
                _interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;
                _interstitial.OnAdClosed -= HandleInterstitialClosed;
                _interstitial.Destroy();
                _interstitial = null;

                _interstitialClosedCallback?.Invoke();
            }
            catch
            {

            }
        }

        private void RequestInterstitial()
        {
            if (_adsRemoved) return;

            string adUnitId = "unexpected_platform";

            adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

            DestroyCurrentInterstitial(); // try to destroy current interstitial instance before get another request, if it fails.
            _interstitial = new InterstitialAd(adUnitId);

            // subscribe to events
            _interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            _interstitial.OnAdClosed += HandleInterstitialClosed;

            // Load the interstitial with the request.
            _interstitial.LoadAd(CreateAdRequest());
        }

        private IEnumerator RetryInterstitialRequest()
        {
            yield return new WaitForSecondsRealtime(_retryToLoadInterval);
            RequestInterstitial();
        }

        /// <summary>
        /// Expects a loaded interstitial, which IsInterstitialAvailable checks. Sound stays muted
        /// until the close handler unmutes it, and onCloseAction replaces any earlier pending
        /// callback.
        /// </summary>
        public void ShowInterstitial(Action onCloseAction)
        {
            if (SoundManager.Instance)
                SoundManager.MuteTemporary();
            _interstitialClosedCallback = onCloseAction;
            _interstitial.Show();
        }

        /// <summary>
        /// Changes PlayerPrefs counters that persist across launches, so call it only when about to
        /// show. The first three calls ever return false while counting up. After that, a call with
        /// the local counter at 0 raises it to 1 and returns false, and the next call returns true
        /// if an ad is loaded, resetting the counter to 0. Example: calls 1 to 4 return false, 5
        /// true, 6 false, 7 true. If no ad is loaded, the counter stays at 1 and the first check
        /// that finds a loaded ad returns true.
        /// </summary>
        public bool IsInterstitialAvailable()
        {
            if (_adsRemoved) return false;


            int totalSessions = PlayerPrefs.GetInt("admob_totalSessions", 0);
            if (totalSessions < Config.ADMOB_FREE_RUNS)
            {
                totalSessions++;
                PlayerPrefs.SetInt("admob_totalSessions", totalSessions);
                return false;
            }

            int localSessions = PlayerPrefs.GetInt("admob_localSesions", 0);
            if (localSessions < Config.ADMOB_AD_INTERVAL)
            {
                localSessions++;
                PlayerPrefs.SetInt("admob_localSesions", localSessions);
                return false;
            }


            if (_interstitial != null && _interstitial.IsLoaded())
            {
                //reset local sesion counter only when interstitial available
                localSessions = 0;
                PlayerPrefs.SetInt("admob_localSesions", localSessions);
                return true;
            }

            return false;
        }

        #region INTERSTITIAL EventHanlders
        void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(RetryInterstitialRequest());
        }

        void HandleInterstitialClosed(object sender, EventArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(HandleInterstitialClosedMainThread());
        }

        /// <summary>
        /// Order matters: unmute, run and clear the callback, then request the next ad, so the
        /// DestroyCurrentInterstitial inside RequestInterstitial finds no callback left to run.
        /// </summary>
        private IEnumerator HandleInterstitialClosedMainThread()
        {
            if (SoundManager.Instance)
                SoundManager.UnMuteTemporary();
            if (_interstitialClosedCallback != null)
            {
                _interstitialClosedCallback();
                _interstitialClosedCallback = null;
            }
            RequestInterstitial();
            yield return null;
        }
        #endregion

        #endregion

        #region REWARDED BASED VIDEO
        /// <summary>
        /// The single RewardBasedVideoAd instance is reloaded in place; its handlers were attached
        /// once in Start, so nothing is subscribed again here.
        /// </summary>
        private void RequestRewardBasedVideo()
        {
            string adUnitId = "unexpected_platform";

            adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

            _rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }

        private IEnumerator RetryRewardedRequest()
        {
            yield return new WaitForSecondsRealtime(_retryToLoadInterval);
            RequestRewardBasedVideo();
        }

        public bool IsRewardedVideoReady()
        {
            return (_rewardBasedVideo != null && _rewardBasedVideo.IsLoaded());
        }

        /// <summary>
        /// In the editor both callbacks run at once, closed first, and no ad is shown. When no
        /// video is loaded only onClosed runs, so callers should grant rewards only from
        /// onVideoCompleted.
        /// </summary>
        public void ShowRewardBasedVideo(Action onClosed, Action onVideoCompleted)
        {
            if (Application.isEditor)
            {
                if (onClosed != null) onClosed();
                if (onVideoCompleted != null) onVideoCompleted();
                Debug.Log("You are in editor !");
                return;
            }

            if (IsRewardedVideoReady() == false)
            {
                Debug.Log("Rewarded video isn't ready yet!");
                if (onClosed != null) onClosed();
                return;
            }

            if (SoundManager.Instance)
                SoundManager.MuteTemporary();
            _onRewardedVideoClosed = onClosed;
            _onRewardedVideoCompleted = onVideoCompleted;
            _rewardBasedVideo.Show();
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(RetryRewardedRequest());
        }

        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(HandleRewardBasedVideoClosedMainThread());
        }

        /// <summary>
        /// Runs on every close, rewarded or not: it unmutes sound, runs and clears the caller's
        /// callback and loads the next video.
        /// </summary>
        private IEnumerator HandleRewardBasedVideoClosedMainThread()
        {
            if (SoundManager.Instance)
                SoundManager.UnMuteTemporary();
            if (_onRewardedVideoClosed != null)
            {
                _onRewardedVideoClosed();
                _onRewardedVideoClosed = null;
            }
            RequestRewardBasedVideo();
            yield return null;
        }

        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(HandleRewardBasedVideoRewardedMainThread());
        }

        /// <summary>
        /// Runs only when the SDK raises the reward event, so a skipped video reaches the closed
        /// callback alone. The reward and close events are enqueued separately, so the two
        /// callbacks run in the order the SDK raises the events.
        /// </summary>
        private IEnumerator HandleRewardBasedVideoRewardedMainThread()
        {
            if (_onRewardedVideoCompleted != null)
            {
                _onRewardedVideoCompleted();
                _onRewardedVideoCompleted = null;
            }
            yield return null;
        }
        #endregion
    }
}
