using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Extensions
{
    /// <summary>
    /// A Forms colour as a layer colour.
    /// </summary>
    public static class FormsColorExtensions
    {
        /// <summary>
        /// The colour at the alpha given (its own alpha by default).
        /// </summary>
        public static CGColor ToCGColor(this Xamarin.Forms.Color color, double alpha = -1)
        {
            return new CGColor((float)color.R, (float)color.G, (float)color.B, (float)(alpha < 0 ? color.A : alpha));
        }

        /// <summary>
        /// The colour with its luminosity raised by the amount, at the alpha given.
        /// </summary>
        public static CGColor ToCGColor(this Xamarin.Forms.Color color, double addedLuminosity, double alpha)
        {
            return color.AddLuminosity(addedLuminosity).ToCGColor(alpha);
        }
    }
}
