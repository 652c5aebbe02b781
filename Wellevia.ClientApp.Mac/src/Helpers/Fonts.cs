/*
 * Loads the app's fonts from the Muli family by face name and point size, each once, and shares
 * them through static properties.
 */
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers
{
	public static class Fonts
	{
		private const string FontName = "Muli";
		private const string regularFont = "Muli-Regular";
		private const string boldFont = "Muli-Bold";
		private const string semiBold = "Muli-SemiBold";
		private const string extraBold = "Muli-ExtraBold";
		public const float MinimumScaleFactor = 0.5f;

		/// <summary>
		/// AppKit gives back null when no font of that name is available, so each of these
		/// properties can be null if the face is not installed.
		/// </summary>
		public static NSFont TitleFont { get; } = NSFont.FromFontName(regularFont, 45);
		public static NSFont TitleBold { get; } = NSFont.FromFontName(semiBold, 45);
		public static NSFont MediuFont { get; } = NSFont.FromFontName(regularFont, 15);
		public static NSFont SmallFont { get; } = NSFont.FromFontName(regularFont, 14);
		public static NSFont MicroFont { get; } = NSFont.FromFontName(regularFont, 12);
		public static NSFont MicroBold { get; } = NSFont.FromFontName(boldFont, 12);
		/// <summary>
		/// Uses the literal face name, the same face that the semiBold constant names.
		/// </summary>
		public static NSFont MediuBold { get; } = NSFont.FromFontName("Muli-SemiBold", 16);
	}
}
