// Stand-in for the Google Mobile Ads SDK (not the SDK's code): nothing is fetched. LoadAd serves a
// blank placeholder ad and raises OnAdLoaded; a shown banner stays on the host's screen until
// Destroy.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    /// <summary>
    /// No ad is fetched, so the test devices that a request names change nothing.
    /// </summary>
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public static class MobileAds
    {
        /// <summary>
        /// There is no SDK to start.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    /// <summary>
    /// What the banner and the interstitial share: the events and the placeholder load.
    /// </summary>
    public abstract class PlaceholderAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool bLoaded;

        public void LoadAd(AdRequest request)
        {
            bLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return bLoaded;
        }
    }

    public class InterstitialAd : PlaceholderAd
    {
        public InterstitialAd(string adUnitId)
        {
        }
    }

    public class BannerView : PlaceholderAd
    {
        public bool bShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void Show()
        {
            bShown = IsLoaded();
        }

        public void Destroy()
        {
            bShown = false;
        }
    }
}
