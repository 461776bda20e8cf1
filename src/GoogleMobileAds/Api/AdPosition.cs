namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Positions for banner ads on the screen. Passed as an argument to
    /// BannerView's constructor.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top and Bottom are the only placements a banner can take.
        /// </summary>
        Top, Bottom
    };
}
