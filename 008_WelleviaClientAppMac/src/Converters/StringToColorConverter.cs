using AppKit;
using Foundation;
using MvvmCross.Converters;
using MvvmCross.Plugin.Color;

namespace Wellevia.ClientApp.Mac.Converters
{
    public partial class StringToColorConverter : IMvxValueConverter
    {
        /// <summary>
        /// Eight digits are tried first, so a six-digit match never cuts an eight-digit value
        /// short.
        /// </summary>
        private const string HexColorMatch = @"([\dA-Fa-f]){8}|([\dA-Fa-f]){6}";
        private const string TwoCharGroupMatch = @".{2}";
    }
}
