using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Contract for reading and writing files under per-type subdirectories of isolated storage;
    /// Init should run before other calls so the static directories exist.
    /// </summary>
    public interface IFileStorage
    {
        /// <summary>
        /// Isolated Storage root /"File" directory path
        /// </summary>
        string IsolatedStoragePath { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Creates static app directories if not exist
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Init();

        /// <summary>
        /// Gets the streamed data from <see cref="Directories"/> directory
        /// </summary>
        /// <param name="fileType">Sub directory path</param>
        /// <param name="filename">File name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<Stream> Read(string fileType, string filename);

        /// <summary>
        /// Get the file path
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<string> GetPath(string fileType, string fileName);

        /// <summary>
        /// Returns true if the given file has a local version.
        /// </summary>
        /// <param name="fileType">The directory from <see cref="Directories"/></param>
        /// <param name="filename">The file name.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool FileExists(string fileType, string filename);

        /// <summary>
        /// Writes file data into isolated storage
        /// </summary>
        /// <param name="fileType">Sub directory path</param>
        /// <param name="filename">File name</param>
        /// <param name="stream">stream holding data to write</param>
        /// <returns> Returns stored file abosolute path</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<string> Write(string fileType, string filename, Stream stream);

        /// <summary>
        /// Deletes the file in the given path.
        /// </summary>
        /// <returns>
        /// True if the file can be successfully deleted.
        /// False otherwise.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Delete(string path);

        /// <summary>
        /// Writes the file to local temp folder. ( iOS, Android : CachedData )
        /// If the folder already has the item with given filename, it is replaced.
        /// </summary>
        /// <param name="filename">File name</param>
        /// <param name="stream">stream holding data to write</param>
        /// <returns> Returns stored file abosolute path</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<string> AddOrUpdateLocalTempFile(string filename, Stream stream);
    }
}
