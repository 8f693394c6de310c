namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Supported native ad formats.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom native ad format. This ad format contains a developer-defined template for ad
        /// creatives. Custom ad builders are provided assets used within the template when
        /// constructing the ad.
        /// </summary>
        CustomTemplate
    }
}
