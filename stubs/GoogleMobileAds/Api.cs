// Stand-in for the Google Mobile Ads (AdMob) SDK: ads load on a later frame, as the SDK answers
// later on the main thread, and showing one prints it. No network is asked.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            // This stub only logs, whereas the real SDK starts the ads library here.
            Debug.Log("AdMob initialized for " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);

        readonly int width, height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return width + "x" + height;
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>What the ad types share: a load that completes on the next frame, and Destroy.</summary>
    public abstract class AdBase
    {
        protected string unitId;
        protected bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        protected AdBase(string unitId)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            // In this stub every load succeeds on a later frame and OnAdFailedToLoad is never
            // raised, unlike the real SDK, which requests an ad over the network and raises that
            // event when the request fails.
            Engine.Later(() =>
            {
                if (!destroyed)
                {
                    loaded = true;
                    if (OnAdLoaded != null)
                        OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>A full-screen ad opens, then closes when the player returns.</summary>
        protected void ShowFullScreen(string what, Action watched = null)
        {
            Debug.Log("AdMob: " + what + " " + unitId + " shown");
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
            if (watched != null)
                watched();
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
            Debug.Log("AdMob: " + GetType().Name + " " + unitId + " destroyed");
        }
    }

    /// <summary>A full-screen ad, shown once per load.</summary>
    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                ShowFullScreen("interstitial");
            }
        }
    }

    /// <summary>An ad that stays on screen at a size and position: Show prints it.</summary>
    public abstract class AdView : AdBase
    {
        readonly AdSize size;
        readonly AdPosition position;

        protected AdView(string adUnitId, AdSize adSize, AdPosition adPosition) : base(adUnitId)
        {
            size = adSize;
            position = adPosition;
        }

        public void Show()
        {
            Debug.Log("AdMob: " + GetType().Name + " " + unitId + " " + size + " shown at " + position);
        }
    }

    public class BannerView : AdView
    {
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition adPosition) : base(adUnitId, adSize, adPosition)
        {
        }
    }

    public class NativeExpressAdView : AdView
    {
        public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition adPosition) : base(adUnitId, adSize, adPosition)
        {
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>The app's one rewarded video: shown once per load, rewarding the player who watched
    /// it to the end.</summary>
    public class RewardBasedVideoAd : AdBase
    {
        static RewardBasedVideoAd instance;

        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() : base(null)
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        internal static void Reset()
        {
            instance = null;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            unitId = adUnitId;
            LoadAd(request);
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                // The reward here is always type reward with amount 1, whereas the real SDK passes
                // the reward set up for the ad unit.
                ShowFullScreen("rewarded video", () =>
                {
                    if (OnAdRewarded != null)
                        OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
                });
            }
        }
    }
}
