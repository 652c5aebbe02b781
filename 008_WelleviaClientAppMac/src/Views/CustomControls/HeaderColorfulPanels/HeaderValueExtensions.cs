using System;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	/// <summary>
	/// How the headers show a duration and an image by its name.
	/// </summary>
	public static class HeaderValueExtensions
	{
		/// <summary>
		/// A number of seconds as minutes and seconds, e.g. 125 gives "02:05".
		/// </summary>
		public static string MMSSStandardFormatted(this int seconds)
		{
			var time = TimeSpan.FromSeconds(seconds);
			return $"{(int)time.TotalMinutes:00}:{time.Seconds:00}";
		}

		/// <summary>
		/// The image of that name.
		/// </summary>
		public static NSImage ToNSImage(this string imageName)
		{
			return NSImage.ImageNamed(imageName);
		}
	}
}
