/*
 * A contract for download progress keyed by a task id string: a report starts with InitReportInfo,
 * then per-image, success and error calls follow, and listeners get a DownloadReportModel through
 * the two events.
 */
using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IDownloadReporting {
		event EventHandler<DownloadReportModel> DownloadInfoUpdated;

		event EventHandler<DownloadReportModel> DownloadFinished;

		void InitReportInfo(DownloadReportModel startInfo, string taskId);

		void ImageDownloaded(string taskId);

		void ReportSuccess(string taskId);

		void ReportError(Exception error, string taskId);

		void CleanUp(bool isStop = false);

		bool IsAnyUnFinishedDownloads();

		bool IsScoreDownloading(string scoreInstrumentId);

		DownloadReportModel GetStatus(string taskId);
	}
}
