// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the application's private file store, a folder under the
// user's local application data.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
	public class MacIsolatedStorageFile : IIsolatedStorageFile
	{
		private readonly string _root;

		public MacIsolatedStorageFile(string root)
		{
			_root = root;
			Directory.CreateDirectory(_root);
		}

		private string PathOf(string path) => Path.Combine(_root, path.TrimStart('/', '\\'));

		public Task CreateDirectoryAsync(string path)
		{
			Directory.CreateDirectory(PathOf(path));
			return Task.CompletedTask;
		}

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path))));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
			Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
			Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
	}
}
