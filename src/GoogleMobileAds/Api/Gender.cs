namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender of the publisher's user. Specified in an AdRequest.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is first, so it is the default value of the enum.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
