/*
 * Value converter that turns a bound image name into the NSImage registered under that name.
 */
using MvvmCross.Converters;
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers.ValueConverters
{
    public class StringToImageValueConverter : MvxValueConverter<string, NSImage>
    {
        private readonly string _folderName;

        public StringToImageValueConverter()
        {
        }

        public StringToImageValueConverter(string folderName)
        {
        }

        /// <summary>
        /// The image of that name; null for no name.
        /// </summary>
        protected override NSImage Convert(string value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ImageNamed gives null when nothing matches the name, and the binding receives that
            // null as is.
            return string.IsNullOrEmpty(value) ? null : NSImage.ImageNamed(value);
        }
    }
}
