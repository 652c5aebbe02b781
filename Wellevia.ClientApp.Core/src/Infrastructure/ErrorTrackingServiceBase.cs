/*
 * Turns the application's log files into error-report attachments of a type chosen by derived
 * classes. The log crawler is flushed and its file paths are read only when the attachments are
 * enumerated. Each file is read into a byte buffer, cut down to its tail if it is large, and
 * handed to CreateAttachment with the name "log" plus its index.
 */
using System.Collections.Generic;
using System.IO;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public abstract class ErrorTrackingServiceBase<T> : IErrorAttachmentsProvider<T>
    {
        #region Private fields

        private readonly ILogCrawler _logCrawler;

        #endregion

        #region Public methods

        public ErrorTrackingServiceBase(ILogCrawler logCrawler)
        {
            _logCrawler = logCrawler;
        }

        /// <summary>
        /// Receives the file bytes and a name such as "log0" or "log1", taken from the file's
        /// position in LogFilePaths.
        /// </summary>
        protected abstract T CreateAttachment(byte[] buffer, string log);

        #endregion

        #region Interface implementations 

        IEnumerable<T> IErrorAttachmentsProvider<T>.GetAttachments() => Attachments;

        /// <summary>
        /// The getter is an iterator, so the flush and file reads happen during enumeration, once
        /// for each time the sequence is enumerated, and not when the property is read.
        /// </summary>
        protected IEnumerable<T> Attachments
        {
            get
            {
                _logCrawler.FlushLog();

                string[] logFilePaths = _logCrawler.LogFilePaths;

                for (int index = 0; index < logFilePaths.Length; ++index)
                {
                    string logFilePath = logFilePaths[index];

                    // FileShare.Read lets other readers keep the file open. The 64 KiB value is
                    // the stream's buffer size.
                    using (var fileStream = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 64 * 1024))
                    {
                        long length = fileStream.Length;
                        long lengthInKB = length / 1024;
                        // Both divisions round down. A file of 21 MiB minus one byte gives 20 and
                        // is read whole, while exactly 21 MiB gives 21 and takes the tail branch.
                        long sizeInMB = lengthInKB / 1024;
                        // Size of the tail that is read from a large file: the last 1 MiB.
                        long tailLengthInBytes = 1024 * 1024;

                        // From 21 MiB up, only the last 1 MiB of the file is sent.
                        if (sizeInMB > 20)
                        {
                            var buffer = new byte[tailLengthInBytes];

                            // Positions the stream 1 MiB before the end, so only the newest part
                            // of the log is read.
                            fileStream.Position = length - tailLengthInBytes;

                            if (fileStream.Read(buffer, 0, (int)tailLengthInBytes) != tailLengthInBytes)
                            {
                                throw new IOException("Fail to read the log file correctly");
                            }

                            yield return CreateAttachment(buffer, $"log{index}");
                        }
                        else if (fileStream.Length < int.MaxValue)
                        {
                            // Files below 21 MiB are read whole into a buffer of their full
                            // length.
                            var buffer = new byte[fileStream.Length];

                            if (fileStream.Read(buffer, 0, (int)fileStream.Length) != fileStream.Length)
                            {
                                throw new IOException("Fail to read the log file correctly");
                            }

                            yield return CreateAttachment(buffer, $"log{index}");
                        }
                        else
                        {
                            // Unreachable for files of 21 MiB or more, since those take the tail
                            // branch first.
                            throw new IOException("Too long log file");
                        }
                    }
                }
            }
        }

        #endregion
    }
}
