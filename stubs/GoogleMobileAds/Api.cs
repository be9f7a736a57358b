// Stand-in for the Google Mobile Ads Unity plug-in (ads, GoogleMobileAds.Api): every load succeeds
// a frame later; a shown rewarded video rewards, then closes; a shown interstitial closes; banners
// show and hide. What is shown is printed and kept in AdsStandIn.Shown.
using System;
using System.Collections.Generic;
using UnityEngine;

// Loads never fail here, so OnAdFailedToLoad is never raised.
#pragma warning disable 67

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Only records the app ID in the log, whereas the real plug-in starts the Mobile Ads SDK
        /// with it here.
        /// </summary>
        public static void Initialize(string appId)
        {
            AdsStandIn.Log("MobileAds initialized with " + appId);
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            /// <summary>
            /// The request built here carries no settings, whereas the real builder also takes
            /// options such as keywords and test devices before Build.
            /// </summary>
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        private readonly string _adUnitId;
        private readonly AdSize _size;
        private readonly AdPosition _position;
        private bool _loaded;
        private bool _hidden;
        private bool _destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Stand-in only: whether the banner is on screen.
        public bool Visible { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _size = adSize;
            _position = position;
            AdsStandIn.Banners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Engine.NextFrame(delegate
            {
                if (_destroyed)
                {
                    return;
                }
                _loaded = true;
                // A loaded banner appears unless it was hidden.
                if (!_hidden)
                {
                    SetVisible(true);
                }
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (_destroyed)
            {
                return;
            }
            _hidden = false;
            if (_loaded)
            {
                SetVisible(true);
            }
        }

        public void Hide()
        {
            if (_destroyed)
            {
                return;
            }
            _hidden = true;
            SetVisible(false);
        }

        public void Destroy()
        {
            SetVisible(false);
            _destroyed = true;
            AdsStandIn.Banners.Remove(this);
        }

        private void SetVisible(bool visible)
        {
            if (Visible == visible)
            {
                return;
            }
            Visible = visible;
            AdsStandIn.Log("Banner " + _adUnitId + " " + _size.Width + "x" + _size.Height + " at " + _position + (visible ? " shown" : " hidden"));
        }
    }

    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;
        private bool _destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Engine.NextFrame(delegate
            {
                if (_destroyed)
                {
                    return;
                }
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded && !_destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                Debug.Log("[Ads] Interstitial " + _adUnitId + " is not ready to be shown");
                return;
            }
            _loaded = false;
            AdsStandIn.Log("Interstitial " + _adUnitId + " shown");
            Engine.NextFrame(delegate
            {
                AdsStandIn.Log("Interstitial " + _adUnitId + " closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            _destroyed = true;
            _loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;

        private string _adUnitId;
        private bool _loaded;
        private bool _loading;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        static RewardBasedVideoAd()
        {
            Engine.OnReset += () => _instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RewardBasedVideoAd();
                }
                return _instance;
            }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (_loading || _loaded)
            {
                return;
            }
            _loading = true;
            _adUnitId = adUnitId;
            Engine.NextFrame(delegate
            {
                _loading = false;
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            if (!_loaded)
            {
                Debug.Log("[Ads] Rewarded video is not ready to be shown");
                return;
            }
            _loaded = false;
            string adUnitId = _adUnitId;
            AdsStandIn.Log("Rewarded video " + adUnitId + " shown");
            Engine.NextFrame(delegate
            {
                // The reward is fixed at an amount of 1 of type "Reward", whereas in the real
                // plug-in both come from the reward set up for the ad unit in AdMob.
                Reward reward = new Reward { Type = "Reward", Amount = 1 };
                AdsStandIn.Log("Rewarded video " + adUnitId + " watched to the end: reward " + reward.Amount + " " + reward.Type);
                OnAdRewarded?.Invoke(this, reward);
                AdsStandIn.Log("Rewarded video " + adUnitId + " closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    // Stand-in only: the banners alive and every ad shown, closed or rewarded, in order.
    public static class AdsStandIn
    {
        public static readonly List<string> Shown = new List<string>();
        public static readonly List<BannerView> Banners = new List<BannerView>();

        static AdsStandIn()
        {
            Engine.OnReset += delegate
            {
                Shown.Clear();
                Banners.Clear();
            };
        }

        internal static void Log(string entry)
        {
            Shown.Add(entry);
            Debug.Log("[Ads] " + entry);
        }
    }
}
