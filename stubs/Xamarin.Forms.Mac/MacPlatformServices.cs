// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the platform services Xamarin.Forms asks the host for —
// main-loop invoke and timers on the Foundation main run loop, named font sizes of macOS, hashes, streams, the app's
// file store. Native sizes are measured from the size requests (and the text for labels and buttons), as no native views exist.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
	public class MacPlatformServices : IPlatformServices
	{
		private static readonly HttpClient HttpClient = new HttpClient();
		private IIsolatedStorageFile _userStore;

		/// <summary>Runs the action on the main run loop when it runs, else on a pool thread.</summary>
		internal static void RunOnMainLoop(Action action)
		{
			if (NSRunLoop.Main.IsRunning)
				NSRunLoop.Main.Post(action);
			else
				ThreadPool.QueueUserWorkItem(_ => action());
		}

		public bool IsInvokeRequired => !NSRunLoop.IsMainThread;

		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.macOS;

		public void BeginInvokeOnMainThread(Action action) => RunOnMainLoop(action);

		public Ticker CreateTicker() => new MacTicker();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
		}

		/// <summary>The macOS system font sizes: label 10, small 11, system 13.</summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 11;
				case NamedSize.Medium: return 13;
				case NamedSize.Large: return 17;
				case NamedSize.Body: return 13;
				case NamedSize.Caption: return 10;
				case NamedSize.Header: return 22;
				case NamedSize.Subtitle: return 15;
				case NamedSize.Title: return 22;
				default: return 13;
			}
		}

		/// <summary>No system colour names are known on this host.</summary>
		public Color GetNamedColor(string name) => Color.Default;

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await HttpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			return _userStore ?? (_userStore = new MacIsolatedStorageFile(
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Xamarin.Forms.IsolatedStorage")));
		}

		/// <summary>No browser is started headless: the request is logged.</summary>
		public void OpenUriAction(Uri uri) => Console.WriteLine($"Device.OpenUri: {uri}");

		/// <summary>The callback runs on the main loop after each interval for as long as it returns true.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => RunOnMainLoop(() =>
			{
				if (callback())
					timer.Change(interval, Timeout.InfiniteTimeSpan);
				else
					timer.Dispose();
			}), null, interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication() => NSRunLoop.Main.Stop();

		/// <summary>
		/// The size requests where set; a label or a button without requests gets its text's extent at its font size.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			var width = view.WidthRequest >= 0 ? view.WidthRequest : 0;
			var height = view.HeightRequest >= 0 ? view.HeightRequest : 0;
			var (text, fontSize) = view is Label label ? (label.Text, label.FontSize) : view is Button button ? (button.Text, button.FontSize) : (null, 0);
			if (!string.IsNullOrEmpty(text))
			{
				var lines = text.Split('\n');
				if (view.WidthRequest < 0)
					width = Math.Min(lines.Max(l => l.Length) * fontSize * 0.6, widthConstraint);
				if (view.HeightRequest < 0)
					height = lines.Length * fontSize * 1.2;
			}
			return new SizeRequest(new Size(width, height));
		}
	}
}
