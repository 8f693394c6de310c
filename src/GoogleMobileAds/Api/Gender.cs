namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The gender of the user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Listed first, so Unknown is the default value of 0.
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates a male user.
        /// </summary>
        Male,

        /// <summary>
        /// Indicates a female user.
        /// </summary>
        Female
    }
}
