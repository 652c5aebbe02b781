using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// Image view that loads its image from <see cref="ImagePath"/>: a web address is downloaded once
    /// and kept in memory, a file path is read from disk, anything else is taken as a bundled image name.
    /// </summary>
    [Register(nameof(MvxCachedImageView))]
    public class MvxCachedImageView : NSImageView
    {
        private static readonly HttpClient _httpClient = new HttpClient();
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, byte[]> _cache =
            new System.Collections.Concurrent.ConcurrentDictionary<string, byte[]>();

        /// <summary>
        /// Drops the downloaded image of the path, so views load it again (IImageService).
        /// </summary>
        public static void RemoveFromCache(string path) => _cache.TryRemove(path, out _);

        private string _imagePath;
        private bool _isLoading;
        private bool _hiddenIfNoUrl;

        public MvxCachedImageView() { }
        public MvxCachedImageView(CGRect frameRect) : base(frameRect) { }
        public MvxCachedImageView(IntPtr handle) : base(handle) { }
        public MvxCachedImageView(NSCoder coder) : base(coder) { }

        private bool _isBottomSelected;

        public event EventHandler IsLoadingChanged;

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                IsLoadingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                if (_imagePath == value) return;
                _imagePath = value;
                if (_hiddenIfNoUrl)
                    Hidden = string.IsNullOrEmpty(value);
                _ = LoadAsync(value);
            }
        }

        /// <summary>
        /// Whether the image shows its bottom selection mark.
        /// </summary>
        public bool IsBottomSelected
        {
            get => _isBottomSelected;
            set
            {
                _isBottomSelected = value;
                NeedsDisplay = true;
            }
        }

        /// <summary>
        /// From now on the view is hidden whenever it has no image path.
        /// </summary>
        public void SetHiddenIfNoUrl()
        {
            _hiddenIfNoUrl = true;
            Hidden = string.IsNullOrEmpty(_imagePath);
        }

        private async Task LoadAsync(string path)
        {
            var isWebImage = IsWebAddress(path);
            if (isWebImage)
                IsLoading = true;
            NSImage image = null;
            try
            {
                image = await LoadImageAsync(path).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed download shows no image.
            }

            // A newer path may have been set while this one loaded.
            if (path != _imagePath)
                return;
            InvokeOnMainThread(() =>
            {
                Image = image;
                if (isWebImage)
                    IsLoading = false;
            });
        }

        private static bool IsWebAddress(string path) =>
            Uri.TryCreate(path, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

        /// <summary>
        /// The image at a web address (downloaded once, then kept in memory), a file path or a
        /// bundled image name; null for no path.
        /// </summary>
        internal static async Task<NSImage> LoadImageAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            if (IsWebAddress(path))
            {
                if (!_cache.TryGetValue(path, out var bytes))
                {
                    bytes = await _httpClient.GetByteArrayAsync(path).ConfigureAwait(false);
                    _cache[path] = bytes;
                }
                return new NSImage(NSData.FromArray(bytes));
            }

            return File.Exists(path) ? new NSImage(path) : NSImage.ImageNamed(Path.GetFileNameWithoutExtension(path));
        }
    }
}
