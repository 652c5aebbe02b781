using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The server stand-in's log (server.log beside the solution, where build-and-test.sh writes
    /// it): the mails and text messages it can't send (links, codes) are written there.
    /// </summary>
    public static class ServerLog
    {
        private static string Path
        {
            get
            {
                var folder = new DirectoryInfo(AppContext.BaseDirectory);
                while (folder != null && !File.Exists(System.IO.Path.Combine(folder.FullName, "Wellevia.sln")))
                    folder = folder.Parent;
                return System.IO.Path.Combine(folder?.FullName ?? ".", "server.log");
            }
        }

        /// <summary>How many lines match the pattern so far.</summary>
        public static int Count(string pattern)
        {
            using var reader = new StreamReader(new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            return Regex.Matches(reader.ReadToEnd(), pattern).Count;
        }

        /// <summary>Waits (up to 3 s) until the log stops growing and the thread pool has no work queued.</summary>
        public static void WaitUntilQuiet()
        {
            var length = -1L;
            for (var i = 0; i < 15 && (new FileInfo(Path).Length != length || ThreadPool.PendingWorkItemCount > 0); i++)
            {
                length = new FileInfo(Path).Length;
                Thread.Sleep(200);
            }
        }

        /// <summary>The first group of the last line matching the pattern, waited for.</summary>
        public static string WaitFor(string pattern)
        {
            for (var i = 0; i < 100; i++)
            {
                using (var reader = new StreamReader(new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    var match = Regex.Matches(reader.ReadToEnd(), pattern).LastOrDefault();
                    if (match != null)
                        return match.Groups[1].Value;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException($"The server did not log {pattern}");
        }
    }
}
