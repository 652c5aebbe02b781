namespace Wellevia.ClientApp.Mac.Utils
{
    /// <summary>
    /// Timings and values shared by the skeleton placeholders shown while a page loads.
    /// </summary>
    public static class UIKitConstants
    {
        /// <summary>
        /// Seconds for one fade of the skeleton pulse; the pulse fades back in the same time.
        /// </summary>
        public const double SkeletonPulseDuration = 0.8;

        /// <summary>
        /// Opacity the skeleton fades down to at the low point of the pulse.
        /// </summary>
        public const float SkeletonPulseMinOpacity = 0.4f;

        /// <summary>
        /// Key of the pulse animation on the skeleton's layer.
        /// </summary>
        public const string SkeletonPulseAnimationKey = "skeletonPulse";
    }
}
