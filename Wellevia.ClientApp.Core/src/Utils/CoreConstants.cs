namespace Wellevia.ClientApp.Core.Utils
{
    /// <summary>
    /// How list item images are drawn: the rounding of their corners, their crop and the tint laid
    /// over them.
    /// </summary>
    public static class CoreConstants
    {
        public const double ImageCornerRoundingRadiusX = 30d;
        public const double ImageCornerRoundingRadiusY = 30d;

        /// <summary>
        /// Height to width ratio of the crop; 1 keeps the image square.
        /// </summary>
        public const double ImageCropHeightRatio = 1d;

        public const string OverlayTintHexWithAlpha = Constants.Colors.BotticelliWithOpacity;
    }
}
