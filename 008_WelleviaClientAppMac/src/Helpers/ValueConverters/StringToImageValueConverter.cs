using MvvmCross.Converters;
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers.ValueConverters
{
    /// <summary>
    /// Maps a string to an NSImage for MvvmCross bindings.
    /// </summary>
    public class StringToImageValueConverter : MvxValueConverter<string, NSImage>
    {
        private readonly string _folderName;

        public StringToImageValueConverter()
        {
        }

        /// <summary>
        /// The folder name is accepted but the body does not store it.
        /// </summary>
        public StringToImageValueConverter(string folderName)
        {
        }
    }
}
