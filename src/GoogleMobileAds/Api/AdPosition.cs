namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents positions on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Seven fixed anchors. The declaration order gives their integer values, starting at Top =
        /// 0.
        /// </summary>
        Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center
    }
}
