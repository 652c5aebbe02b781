using System;
using System.Net.Http;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	/// <summary>
	/// Helpers the colourful headers show their view model's values with.
	/// </summary>
	public static class Extensions
	{
		private static readonly HttpClient _httpClient = new HttpClient();

		/// <summary>
		/// Each value the source sends is shown in the view through the action, on the main thread.
		/// </summary>
		public static IDisposable SubscribeTo<T>(this IObservable<T> source, NSView view, Action<T> action)
		{
			return source.Subscribe(value => view.InvokeOnMainThread(() => action(value)));
		}

		/// <summary>
		/// The picture in the bytes, for the image view that rounds its corners by the radius.
		/// </summary>
		public static NSImage RoundCorners(NSImageView imageView, byte[] bytes, int radius)
		{
			imageView.WantsLayer = true;
			imageView.Layer.CornerRadius = radius;
			imageView.Layer.MasksToBounds = true;
			return bytes == null || bytes.Length == 0 ? null : new NSImage(NSData.FromArray(bytes));
		}

		/// <summary>
		/// The bytes of the asset's file, downloaded from its address.
		/// </summary>
		public static byte[] GetBytes(this AssetModel asset)
		{
			if (string.IsNullOrEmpty(asset?.Url))
				return null;
			return Task.Run(() => _httpClient.GetByteArrayAsync(asset.Url)).GetAwaiter().GetResult();
		}

		/// <summary>
		/// The time span of a number of milliseconds.
		/// </summary>
		public static TimeSpan ToTimeSpan(this int milliseconds)
		{
			return TimeSpan.FromMilliseconds(milliseconds);
		}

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
