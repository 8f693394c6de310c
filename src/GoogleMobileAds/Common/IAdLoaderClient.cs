using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface implemented by native ad loader clients.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Ad failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Custom native template ad assets are ready for loading and main thread execution.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Sends a request for a native ad.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
