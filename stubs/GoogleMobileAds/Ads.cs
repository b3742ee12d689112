// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): an ad service is not rebuilt.
// No network and no unit id is checked: a load always succeeds, a shown interstitial is closed by
// the player at once, and a rewarded video plays through and pays its reward.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public double Amount;
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        // shows nothing: there is no screen
        public void LoadAd(AdRequest request)
        {
        }
    }

    public class InterstitialAd
    {
        string unitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) { return; }
            loaded = false;
            Console.WriteLine("[ad] interstitial " + unitId + " shown and closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }

    // One shared object, as in the plug-in.
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        string unitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            unitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        // Plays the video through; it must be loaded again before the next Show.
        public void Show()
        {
            if (!loaded) { return; }
            loaded = false;
            Console.WriteLine("[ad] rewarded video " + unitId + " played");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
