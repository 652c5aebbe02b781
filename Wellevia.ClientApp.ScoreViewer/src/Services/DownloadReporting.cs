/*
 * Keeps one progress model per download task id in a static dictionary shared by every instance,
 * and raises this instance's events as reports arrive. InitReportInfo registers or replaces the
 * model and stamps its start. ImageDownloaded counts an image and raises DownloadInfoUpdated,
 * while ReportSuccess and ReportError stamp the end and raise DownloadFinished. Calls with an id
 * that was never registered, or was removed, do nothing. CleanUp drops image reports that never
 * received an image and, on stop, reports the unfinished ones as finished.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public partial class DownloadReporting : IDownloadReporting
    {
        /// <summary>
        /// Static, so reports outlive any one instance and every instance sees them; the events
        /// remain per instance.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DownloadReportModel> _downloadTasks = new ConcurrentDictionary<string, DownloadReportModel>();
        private static readonly object _syncRoot = new object();

        public event EventHandler<DownloadReportModel> DownloadInfoUpdated;

        public event EventHandler<DownloadReportModel> DownloadFinished;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImageDownloaded(string taskId)
        {
            if (!_downloadTasks.TryGetValue(taskId, out var task))
                return;

            // Changes the stored model in place, one report at a time; the AddOrUpdate that
            // follows writes back the same reference.
            lock (_syncRoot)
                task.ImagesDownloaded++;
            _downloadTasks.AddOrUpdate(taskId, key => task, (key, existingVal) => task);
            InvokeProgressUpdate(task);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitReportInfo(DownloadReportModel startInfo, string taskId)
        {
            // Uses local time. A second call with the same id replaces the earlier model along
            // with its counts.
            startInfo.StartTime = DateTime.Now;
            startInfo.ReportId = taskId;
            _downloadTasks.AddOrUpdate(taskId, key => startInfo, (key, existingVal) => startInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReportSuccess(string taskId)
        {
            if (!_downloadTasks.TryGetValue(taskId, out var task))
                return;

            task.EndTime = DateTime.Now;
            // True marks success, whereas ReportError leaves it false and records an error.
            task.IsCompleted = true;
            _downloadTasks.AddOrUpdate(taskId, key => task, (key, existingVal) => task);
            OnDownloadFinished(task);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Reports the error in download process.
        /// </summary>
        /// <param name="error">Exception that caused the download error.</param>
        public void ReportError(Exception error, string taskId)
        {
            if (!_downloadTasks.TryGetValue(taskId, out var task))
                return;

            task.EndTime = DateTime.Now;
            task.IsCompleted = false;
            (task.ErrorList ??= new List<string>()).Add(error.ToString());
            _downloadTasks.AddOrUpdate(taskId, key => task, (key, existingVal) => task);
            OnDownloadFinished(task);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CleanUp(bool isStop)
        {
            lock (_syncRoot)
            {
                // ConcurrentDictionary enumeration tolerates the removals made inside the loop. An
                // image report that has pages but zero downloaded images is dropped without
                // raising any event.
                foreach (KeyValuePair<string, DownloadReportModel> img in _downloadTasks.Where(kvp => kvp.Value is DownloadImageReportModel && kvp.Value.TotalPages > 0 && kvp.Value.ImagesDownloaded == 0))
                {
                    _downloadTasks.TryRemove(img.Key, out var value);
                }

                //if stop all tasks, cancel processing for all incomplete tasks
                //complete these tasks
                if (isStop)
                {
                    // ToList takes a snapshot before any handlers run. Tasks that already have
                    // errors are skipped; the rest are reported finished with IsCompleted false
                    // and no errors, and they stay in the dictionary.
                    foreach (KeyValuePair<string, DownloadReportModel> task in _downloadTasks.Where(kvp => !kvp.Value.IsCompleted && (kvp.Value.ErrorList == null || kvp.Value.ErrorList.Count == 0)).ToList())
                    {
                        var downloadTask = task.Value;
                        downloadTask.IsCompleted = false;
                        downloadTask.ErrorList = null;
                        OnDownloadFinished(downloadTask);
                    }
                }
            }
        }

        public bool IsAnyUnFinishedDownloads()
        {
            return _downloadTasks.Values.Any(task => !task.IsFinished);
        }

        public bool IsScoreDownloading(string scoreInstrumentId)
        {
            return _downloadTasks.Values.Any(task => task.InstrumentId == scoreInstrumentId && !task.IsFinished);
        }

        public DownloadReportModel GetStatus(string taskId)
        {
            return _downloadTasks.TryGetValue(taskId, out var task) ? task : null;
        }

        private void InvokeProgressUpdate(DownloadReportModel task)
        {
            DownloadInfoUpdated?.Invoke(this, task);
        }

        private void OnDownloadFinished(DownloadReportModel task)
        {
            DownloadFinished?.Invoke(this, task);
        }
    }
}
