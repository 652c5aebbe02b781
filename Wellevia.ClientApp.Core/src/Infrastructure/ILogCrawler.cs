using System.IO;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface ILogCrawler
    {
        /// <summary>
        /// Returns the log being written now; GetLog opens a named log file as a stream the caller
        /// should dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetCurrentLog();
        [MethodImpl(MethodImplOptions.NoInlining)]
        Stream GetLog(string filename);

        /// <summary>
        /// Writes buffered entries to the log files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void FlushLog();

        /// <summary>
        /// Full paths of the log files, oldest first.
        /// </summary>
        string[] LogFilePaths { [MethodImpl(MethodImplOptions.NoInlining)]get; }
    }
}
