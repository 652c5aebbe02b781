// Stand-in for Foundation (macOS host, not available here): a URL, over System.Uri.
using System;

namespace Foundation
{
	public class NSUrl : NSObject
	{
		readonly Uri _uri;

		public NSUrl(string urlString) { _uri = new Uri(urlString, UriKind.RelativeOrAbsolute); }

		/// <summary>
		/// The isDir argument is ignored here, whereas Foundation adds a trailing slash to a
		/// directory's file URL.
		/// </summary>
		public NSUrl(string path, bool isDir) { _uri = new Uri(System.IO.Path.GetFullPath(path)); }

		public static NSUrl FromString(string s) => Uri.TryCreate(s, UriKind.Absolute, out _) ? new NSUrl(s) : null;

		public static NSUrl FromFilename(string path) => new NSUrl(path, false);

		public static NSUrl CreateFileUrl(string[] pathComponents) => FromFilename(System.IO.Path.Combine(pathComponents));

		/// <summary>
		/// Both isDir and relativeToUrl are ignored here, whereas Foundation resolves a relative
		/// path against the given base URL.
		/// </summary>
		public static NSUrl CreateFileUrl(string path, bool isDir, NSUrl relativeToUrl) => FromFilename(path);

		public string AbsoluteString => _uri.IsAbsoluteUri ? _uri.AbsoluteUri : _uri.OriginalString;

		public string Path => _uri.IsAbsoluteUri ? _uri.LocalPath : _uri.OriginalString;

		public string Scheme => _uri.IsAbsoluteUri ? _uri.Scheme : null;

		public string Host => _uri.IsAbsoluteUri ? _uri.Host : null;

		public string Query => _uri.IsAbsoluteUri ? _uri.Query.TrimStart('?') : null;

		public string LastPathComponent => System.IO.Path.GetFileName(Path);

		public string LocalizedName => Uri.UnescapeDataString(LastPathComponent);

		public bool IsFileUrl => _uri.IsAbsoluteUri && _uri.IsFile;

		public static implicit operator Uri(NSUrl url) => url?._uri;

		public static implicit operator NSUrl(Uri uri) => uri == null ? null : new NSUrl(uri.OriginalString);

		public override string Description => AbsoluteString;
	}
}
