/*
 * Keeps cached files in one subfolder per file type under EnvHelper.CacheDirectoryPath. The
 * constructor sets the root, creates the image, audio, video and score folders, then prunes every
 * subfolder whose name is not listed. Init creates a folder for every listed type, and Write
 * creates its type's folder on demand, so a write to an unlisted type works until the next
 * construction prunes that folder. Read, GetPath and FileExists only combine root, type and name.
 * AddOrUpdateLocalTempFile writes to the system temp folder, outside the cache, so the pruning
 * never touches it.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AppKit;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Services;
using Foundation;
using System.Linq;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Owns the cache root and one subfolder per file type.
    /// </summary>
    public class FileStorage : IFileStorage
    {
        /// <summary>
        /// Set only in the constructor, and every cache path in the class is built from it.
        /// </summary>
        public string IsolatedStoragePath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureFolderExists(string fileType)
        {
            // CreateDirectory also succeeds when the folder already exists, so this can run on
            // every start.
            Directory.CreateDirectory(Path.Combine(IsolatedStoragePath, fileType));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileStorage()
        {
            IsolatedStoragePath = EnvHelper.CacheDirectoryPath;

            // Deletes each subfolder whose name is not in AppConstants.FileTypes, compared
            // ignoring case. Files directly in the root are left in place.
            void DeleteCacheFolder()
            {
                if (Directory.Exists(IsolatedStoragePath))
                {
                    var directory = new DirectoryInfo(IsolatedStoragePath);

                    if (directory.Exists == false)
                    {
                        return;
                    }
                                        
                    foreach (var subdirectoy in directory.EnumerateDirectories())
                    {
                        if (AppConstants.FileTypes.All(x => !x.Equals(subdirectoy.Name, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            // Delete(true) is recursive, so a folder such as "old" that is not in
                            // AppConstants.FileTypes is removed together with all its files and
                            // nested folders.
                            subdirectoy.Delete(true);
                        }
                    }
                }
            };

            // The type folders are created before the cleanup runs. They survive it only if their
            // names are also in AppConstants.FileTypes.
            EnsureFolderExists(AppConstants.ImageFileType);
            EnsureFolderExists(AppConstants.AudioFileType);
            EnsureFolderExists(AppConstants.VideoFileType);
            EnsureFolderExists(AppConstants.ScoreFileType);

            DeleteCacheFolder();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task Init()
        {
            // Creating each folder again is harmless, so Init can be called more than once.
            foreach (var fileType in AppConstants.FileTypes)
                EnsureFolderExists(fileType);
            return Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<Stream> Read(string fileType, string filename)
        {
            var path = Path.Combine(IsolatedStoragePath, fileType, filename);
            // A missing file gives null instead of an exception; the caller owns the returned
            // stream and must dispose it to release the file.
            return Task.FromResult<Stream>(File.Exists(path) ? File.OpenRead(path) : null);
        }

        /// <summary>
        /// Neither this nor FileExists creates the folder, so a path returned here may not exist
        /// yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<string> GetPath(string fileType, string fileName)
            => Task.FromResult(Path.Combine(IsolatedStoragePath, fileType, fileName));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FileExists(string fileType, string filename)
            => File.Exists(Path.Combine(IsolatedStoragePath, fileType, filename));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> Write(string fileType, string filename, Stream stream)
        {
            // Creating the folder first lets writes to a type not set up by the constructor or
            // Init still succeed.
            EnsureFolderExists(fileType);
            var path = Path.Combine(IsolatedStoragePath, fileType, filename);
            // File.Create truncates an existing file, so writing the same type and name again
            // replaces the earlier content; copying starts at the stream's current position, and
            // the passed stream is left open for the caller.
            using (var file = File.Create(path))
                await stream.CopyToAsync(file).ConfigureAwait(false);
            return path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Delete(string path)
        {
            // Takes a full path rather than a type and a name, and reports false when no file was
            // there.
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> AddOrUpdateLocalTempFile(string filename, Stream stream)
        {
            // The same filename always maps to the same temp file, so a second call overwrites the
            // first.
            var path = Path.Combine(Path.GetTempPath(), filename);
            using (var file = File.Create(path))
                await stream.CopyToAsync(file).ConfigureAwait(false);
            return path;
        }
    }
}
