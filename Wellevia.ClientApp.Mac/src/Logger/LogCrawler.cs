using System;
using System.IO;
using System.Linq;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.ClientApp.Mac.Logger
{
    public class LogCrawler : ILogCrawler
    {
        /// <summary>
        /// Takes no dependencies, so it can be built without any container registration.
        /// </summary>
        public LogCrawler()
        {
        }

        /// <summary>
        /// The daily files "log-{Date}.txt" that Setup's rolling file sink writes; the date in the
        /// name sorts them oldest first.
        /// </summary>
        public string[] LogFilePaths => Directory.Exists(EnvHelper.LogPath)
            ? Directory.GetFiles(EnvHelper.LogPath, "log-*.txt").OrderBy(path => path, StringComparer.Ordinal).ToArray()
            : new string[0];

        public string GetCurrentLog()
        {
            var current = LogFilePaths.LastOrDefault();
            if (current == null)
                return string.Empty;
            using (var reader = new StreamReader(new FileStream(current, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        public Stream GetLog(string filename)
            => new FileStream(Path.Combine(EnvHelper.LogPath, Path.GetFileName(filename)), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

        /// <summary>
        /// The rolling file sink writes each entry through without buffering, so nothing is held
        /// back here.
        /// </summary>
        public void FlushLog()
        {
        }
    }
}
