/*
 * A score data source, obtained by key from its factory. Init, AddRef, Release and TryCleanup
 * govern its lifetime. Prepare takes viewer settings, and pages are then read as streams, whole or
 * as thumbnails. Other calls move a page ahead in downloading, enable offline use and report
 * download status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using KdaViewer.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IScoreDatasource {
		event EventHandler<string> Released;

		event EventHandler<ThumbnailModel> ThumbnailAvailable;

		void Init(string key);

		void AddRef();

		void Release();

		bool TryCleanup();

		Task RequestPriorityDownload(PageModel pageModel);

		Task<ScoreDatasourcePrepareActionResult> Prepare(KdaSettings settings);

		Task<Stream> GetPage(PageModel pageModel, bool useThumbnail = false);

		Task<bool> EnableOffline(string instrumentId);

		Task<DownloadStatus?> GetStatus(string instrumentId, bool checkOffline = false);

		Task<bool> IsScoreDownloaded(string intrumentId);

		IList<PageModel> Pages { get; }
	}
}
