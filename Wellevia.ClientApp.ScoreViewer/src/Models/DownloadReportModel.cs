/*
 * Tracks one report download: its identifiers, page and image progress, start and end times,
 * errors, and the token source used to cancel it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class DownloadReportModel
    {
        public int TotalPages { set; get; }

        public string ReportId { set; get; }

        public string InstrumentId { set; get; }

        public int ImagesDownloaded { set; get; }

        /// <summary>
        /// True as soon as EndTime has a value, whether the download succeeded or not; IsCompleted
        /// is a separate flag that callers set themselves.
        /// </summary>
        public bool IsFinished { get => EndTime.HasValue; }

        public bool IsCompleted { set; get; }

        public DateTime StartTime { set; get; }

        /// <summary>
        /// Set when the download ends, with success or not.
        /// </summary>
        public DateTime? EndTime { set; get; }

        public IList<string> ErrorList { set; get; }

        public CancellationTokenSource CancellationTokenSource { set; get; }
    }
}
