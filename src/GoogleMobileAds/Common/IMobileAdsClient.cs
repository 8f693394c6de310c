using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface implemented by Mobile Ads clients.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initializes the Google Mobile Ads SDK.
        /// </summary>
        void Initialize(string appId);

        /// <summary>
        /// Sets the app volume.
        /// </summary>
        void SetApplicationVolume(float volume);

        /// <summary>
        /// Sets the application muted.
        /// </summary>
        void SetApplicationMuted(bool muted);

        /// <summary>
        /// Sets the iOS application pause on background
        /// </summary>
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
