using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Rendering;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Messenger.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.ValueObjects;
using Wellevia.ClientApp.ScoreViewer.Views.Rendering;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using KdaViewer.Models;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using static System.Threading.Tasks.Task;
using Wellevia.ClientApp.ScoreViewer.Shared.Helpers;
using SkiaSharp;
using System.Linq;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Utils;
using Plugin.Connectivity.Abstractions;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class KdaProcessor : IKdaProcessor, IDisposable
    {
        public const int MaxRetryAttempts = 3;

        private static readonly object _syncRoot = new object();
        private static readonly object _startLock = new object();

        private readonly System.Diagnostics.Stopwatch _stopwatch;
        private readonly IPageListSerializer _pageListSerializer;
        private readonly IKdaPageLoader _kdaPageLoader;
        private readonly ICacheKeyGenerator _cacheKeyGenerator;
        private readonly IScoreDiskCacheFactory _scoreDiskCacheFactory;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IConnectivitySettings _connectivity;
        private readonly IMvxMessenger _messenger;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private readonly IMvxLog _log;
        private readonly IDataStoreFactory _dataStoreFactory;
        private readonly IDialogService _dialogService;
        private int _currentDownloadIndex;
        private bool _disposed;
        private bool _isRunning;
        private CancellationTokenSource _cts;
        private IKdaItemDataStore _kdaItemStore;

        public KdaProcessor(
            IDataStoreFactory dataStoreFactory,
            IPageListSerializer pageListSerializer,
            ICacheKeyGenerator cacheKeyGenerator,
            IScoreDiskCacheFactory scoreDiskCacheFactory,
            IKdaPageLoader kdaPageLoader,
            IUserProfileManager userProfileManager,
            IConnectivitySettings connectivity,
            IMvxMessenger messenger,
            IDialogService dialogService,
            IDynamicSeatsService dynamicSeatsService
            )
        {
            _stopwatch = new System.Diagnostics.Stopwatch();
            _pageListSerializer = pageListSerializer;
            _cacheKeyGenerator = cacheKeyGenerator;
            _scoreDiskCacheFactory = scoreDiskCacheFactory;
            _kdaPageLoader = kdaPageLoader;
            _userProfileManager = userProfileManager;
            _connectivity = connectivity;
            // -1 means no download is current; CancelCurrentTask publishes nothing while the index
            // is below zero.
            _currentDownloadIndex = -1;
            _messenger = messenger;
            _dynamicSeatsService = dynamicSeatsService;
            _log = Mvx.Resolve<IMvxLog>();
            _dataStoreFactory = dataStoreFactory;
            _dialogService = dialogService;

            // This handler is removed again in Dispose, which releases the event source's
            // reference to this processor.
            _connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        public async Task<KdaStoreItem> GetSelectedKdaFiles()
        {
            return await _kdaItemStore.GetSelectedItem();
        }

        public async Task<KdaStoreItem> SelectScore(string id)
        {
            return await _kdaItemStore.SelectFile(id);
        }

        /// <summary>
        /// The start lock makes a second call return at once while a loop is running, so two loops
        /// never share the store or the token source.
        /// </summary>
        public async Task StartAsync()
        {
            lock (_startLock)
            {
                if (_isRunning) return;

                // The data store is created here and not in the constructor, so the selection
                // methods need StartAsync to have run first.
                _kdaItemStore = _dataStoreFactory.DataStore();

                _isRunning = true;
                _cts = new CancellationTokenSource();
            }

            try
            {
                var token = _cts.Token;
                while (!token.IsCancellationRequested)
                {
                    if (_connectivity.IsConnected &&
                        _userProfileManager.UserProfile?.HasCopyrightedContentAccess == true)
                    {
                        var item = await _kdaItemStore.GetNextItemToDownloadAsync();
                        if (item != null)
                        {
                            try
                            {
                                await DownloadItemAsync(item);
                            }
                            finally
                            {
                                // When connectivity or access was lost while the item was
                                // downloading, the item goes back to pending with a fresh retry
                                // count so it is picked up again later rather than counted as a
                                // failure.
                                if (!_connectivity.IsConnected ||
                                    _userProfileManager.UserProfile?.HasCopyrightedContentAccess != true)
                                {
                                    item.DownloadStatus = DownloadStatus.Pending;
                                    item.RetryCount = 0;
                                    await _kdaItemStore.UpdateAsync(item);
                                }
                            }
                        }
                    }

                    // Delay throws OperationCanceledException once Stop or Dispose cancels the
                    // token, and that is what ends the loop.
                    await Delay(1000, token);
                }
            }
            catch (OperationCanceledException ex)
            {
                this.Log().Warn("Operation cancelled", ex);
                lock (_syncRoot)
                {
                    _isRunning = false;
                }
            }
            finally
            {
                lock (_syncRoot)
                {
                    // Clearing the flag in finally lets StartAsync be called again after the loop
                    // stops for any reason.
                    _isRunning = false;
                }
            }
        }

        /// <summary>
        /// Stop donwload in progress.
        /// </summary>
        public void Stop()
        {
            // Cancels only the token of the loop that is running; the running flag is cleared by
            // the loop itself when it exits.
            lock (_syncRoot)
            {
                if (_isRunning)
                {
                    _cts.Cancel();
                }
            }
        }

        /// <summary>
        /// Cancel download of currently selected item.
        /// </summary>
        public void CancelCurrentTask()
        {
            // Publishes a cancel message for the current index and leaves acting on it to whoever
            // receives the message.
            if (_currentDownloadIndex > -1)
            {
                this.Log().Info($"Cancelling download of current index {_currentDownloadIndex}");
                this._messenger.Publish(new CancelDownloadMessage(this, _currentDownloadIndex));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (_syncRoot)
            {
                if (_disposed)
                    return;

                if (disposing)
                {
                    if (_isRunning) _cts.Cancel();

                    _connectivity.ConnectivityChanged -= OnConnectivityChanged;
                }

                _disposed = true;
            }
        }

        private async Task DownloadItemAsync(KdaStoreItem kdaItem)
        {
            if (kdaItem.IsLocalFilePath)
            {
                this.Log().Info($"DownloadItemAsync: DownloadLocalUploadItem");
                await DownloadLocalUploadItem(kdaItem);
            }
            else
            {
                this.Log().Info($"DownloadItemAsync: DownloadItemAsync");
                await DownloadRemoteItem(kdaItem);
            }
        }

        /// <summary>
        /// Local uploads are marked Completed before their pages are cached, so the status says
        /// nothing about whether caching succeeded.
        /// </summary>
        private async Task DownloadLocalUploadItem(KdaStoreItem kdaItem)
        {
            var pages = await _kdaPageLoader.RetrievePagesAsync(ScoreSourceType.LocalUpload, kdaItem);
            var dynamicAccess = _dynamicSeatsService.GetDynamicSeatAccess(_userProfileManager.UserProfile.UserId);
            kdaItem.Pages = pages.Select(x => new Page { HasAccess = dynamicAccess }).ToList();
            kdaItem.PageCount = pages.Count;
            kdaItem.PreviewPagesCount = pages.Count > 0 ? Settings.DefaultPreviewPages : 0;
            kdaItem.DownloadStatus = DownloadStatus.Completed;
            await _kdaItemStore.UpdateAsync(kdaItem);

            await CachePagesAsync(kdaItem.Id, new BitmapSize(0,0), pages); // Calling cache pages for consistency
        }

        /// <summary>
        /// The page list is fetched twice: once before the preview pages, and again after they
        /// succeed, when the page count and cache use the second list.
        /// </summary>
        private async Task DownloadRemoteItem(KdaStoreItem kdaItem)
        {
            var pages = await _kdaPageLoader.RetrievePagesAsync(ScoreSourceType.Server, kdaItem);

            var dynamicAccess = _dynamicSeatsService.GetDynamicSeatAccess(_userProfileManager.UserProfile.UserId);
            kdaItem.Pages = pages?.Select(x => new Page { HasAccess = dynamicAccess }).ToList();
            kdaItem.PreviewPagesCount = pages?.Count > 0 ? Settings.DefaultPreviewPages : 0;

            await _kdaItemStore.UpdateAsync(kdaItem);

            // A null page list leaves the item in whatever status it had and skips any retry
            // handling.
            if (pages == null)
            {
                this.Log().Error($"DownloadItemAsync: pages were NULL, downloadStatus: {kdaItem.DownloadStatus}");
                return;
            }

            this.Log().Info($"DownloadItemAsync: pages downloaded, downloadStatus: {kdaItem.DownloadStatus}, count: {pages.Count}");
            kdaItem.DownloadStatus = DownloadStatus.InProgress;

            _currentDownloadIndex = kdaItem.Id;
            this.Log().Info($"DownloadItemAsync: current download index: {kdaItem.Id}");

            await _kdaItemStore.UpdateAsync(kdaItem);

            // Only pages with an index above zero count as previews; at most DefaultPreviewPages
            // of them are taken.
            var result = await DownloadPreviewPages(kdaItem, pages.Where(x => x.Index > 0).Take(Math.Min(Settings.DefaultPreviewPages, pages.Count)).ToList(), _cts.Token);

            if (result.status != DownloadStatus.Completed)
            {
                await HandleErrorStatusCase(kdaItem, result.status, result.errorMessage);
                return;
            }

            pages = await _kdaPageLoader.RetrievePagesAsync(ScoreSourceType.Server, kdaItem);

            // The item is reloaded so that changes made in the store during the preview download,
            // such as selection, are kept.
            kdaItem = await _kdaItemStore.SelectFile(kdaItem.Id);
            kdaItem.Pages = pages?.Select(x => new Page { HasAccess = dynamicAccess }).ToList();
            kdaItem.PageCount = pages.Count;
            kdaItem.PreviewPagesCount = pages.Count > 0 ? Settings.DefaultPreviewPages : 0;
            kdaItem.RetryCount = 0;

            await _kdaItemStore.UpdateAsync(kdaItem);
            this.Log().Info($"DownloadItemAsync: selected item {kdaItem.Id} {kdaItem.IsSelected}");

            await CachePagesAsync(kdaItem.Id, new BitmapSize(0, 0), pages);

            kdaItem.DownloadStatus = DownloadStatus.Completed;
            await _kdaItemStore.UpdateAsync(kdaItem);
        }

        /// <summary>
        /// Returns how many page and instrument pairs were processed, or 0 when no disk cache can
        /// be had for the score key.
        /// </summary>
        private async Task<int> CachePagesAsync(int kdaId, BitmapSize size, List<PageModel> renderedPages)
        {
            //get disk cache
            var name = $"{_cacheKeyGenerator.KdaCacheKey(kdaId)}";
            var diskCache = await _scoreDiskCacheFactory.GetDiskCacheAsync(name);
            if (diskCache == null)
            {
                return 0;
            }

            var renderer = new FormsPageContainerRenderer(_dialogService);

            var cancellationToken = _cts.Token;

            // Each page expands into one entry per main frame. For example, 2 pages with 3 frames
            // each give a total of 6.
            var pagesWithFrames = renderedPages.SelectMany(pageModel => HelperMethods.ReadMainFrameFromKda(pageModel)
                .Select(frame => new
                {
                    frame,
                    page = pageModel
                })).ToArray();

            var instrumentIds = renderer.RenderPages(pagesWithFrames.Select(item => item.frame).ToArray(), new SKSize(size.Width, size.Height)).ToArray();
            var total = pagesWithFrames.Count();
            var current = 0;

            foreach (var (page, instrumentId) in renderedPages.SelectMany(pageModel => HelperMethods.ReadMainFrameFromKda(pageModel).Select(frame => frame.InstrumentId)
                    .Select(instrumentId => (page: pageModel, instrumentId: instrumentId))))
            {
                this.Log().Info($"Progress {++current}/{total}");

                _kdaItemStore.UpdateProgressCount(new ProgressCount
                {
                    Current = current,
                    Total = total
                });
                // Cancellation is checked after progress is reported and before each page is
                // fetched, so the count can reach a page that never gets cached.
                cancellationToken.ThrowIfCancellationRequested();

                await CachePageAsync(renderer, diskCache, page, new SKSize(size.Width, size.Height), instrumentId);
            }

            await diskCache.FlushAsync();
            this.Log().Info($"DownloadItemAsync: {++_currentDownloadIndex}");

            return current;
        }

        private async Task CachePageAsync(FormsPageContainerRenderer renderer, IScoreDiskCache diskCache, PageModel page, SKSize maxSize, string instrumentId)
        {
            // Pairs with no page or no instrument id are skipped, but they still count toward
            // progress.
            if (page == null || string.IsNullOrEmpty(instrumentId))
                return;

            var data = await _kdaPageLoader.RetrieveDataAsync(ScoreSourceType.Server, page.KdaStoreItem, page.Id);

            // Each page is rendered twice, once at the given size and once at SKSize.Empty.
            renderer.RenderPageAsync(page, data, maxSize, instrumentId);
            renderer.RenderPageAsync(page, data, SKSize.Empty, instrumentId);
        }

        /// <summary>
        /// Fetches pages in batches of four. A batch with a failure ends the run as Failed, and
        /// losing the connection before a page ends it as Pending.
        /// </summary>
        private async Task<(DownloadStatus status, string errorMessage)> DownloadPreviewPages(KdaStoreItem item, IEnumerable<PageModel> pages, CancellationToken token)
        {
            var tasks = new List<Task<(DownloadStatus status, string errorMessage)>>();
            foreach (var page in pages)
            {
                if (!_connectivity.IsConnected)
                {
                    this.Log().Warn($"DownloadPreviewPages: return pending");
                    return (status: DownloadStatus.Pending, errorMessage: string.Empty);
                }

                var page1 = page;
                tasks.Add(_kdaPageLoader.RetrieveDataAsync(ScoreSourceType.Server, item, page1.Id)
                    .ContinueWith(t => t.Result != null
                        ? (status: DownloadStatus.Completed, errorMessage: string.Empty)
                        : (status: DownloadStatus.Failed, errorMessage: string.Empty), token));

                if (tasks.Count == 4)
                {
                    var previewResults = (await WhenAll(tasks)).ToArray();

                    if (previewResults.Any(x => x.status == DownloadStatus.Failed))
                    {
                        return (status: DownloadStatus.Failed, errorMessage: string.Empty);
                    }

                    if (previewResults.Any(x => x.status == DownloadStatus.Pending))
                    {
                        return (status: DownloadStatus.Pending, errorMessage: string.Empty);
                    }

                    tasks.Clear();
                }

                token.ThrowIfCancellationRequested();
            }

            var results = await WhenAll(tasks);

            return results.Any(r => r.status == DownloadStatus.Failed)
                ? results.FirstOrDefault(r => r.status == DownloadStatus.Failed)
                : results.Any(r => r.status == DownloadStatus.Pending)
                    ? results.FirstOrDefault(r => r.status == DownloadStatus.Pending)
                    : (status: DownloadStatus.Completed, errorMessage: string.Empty);
        }

        /// <summary>
        /// Only the retry count decides between another attempt and giving up; at the end the given
        /// status is always written to the item.
        /// </summary>
        private async Task HandleErrorStatusCase(KdaStoreItem item, DownloadStatus status, string errorMessage)
        {
            switch (status)
            {
                case DownloadStatus.Failed:
                    this.Log().Warn($"HandleErrorStatusCase: Failed");
                    await GetItem(item);
                    // RetryCount grows by one per failure, up to MaxRetryAttempts (3).
                    if (item.RetryCount < MaxRetryAttempts)
                    {
                        item.RetryCount += 1;
                    }
                    else
                    {
                        item.DownloadStatus = status;
                    }
                    break;
                case DownloadStatus.Pending:
                    this.Log().Warn($"HandleErrorStatusCase: Pending");
                    await GetItem(item);
                    item.DownloadStatus = status;
                    item.RetryCount = 0;
                    break;
                default:
                    this.Log().Error($"HandleErrorStatusCase: Download status was not as expected, downloadStatus: {status}");
                    break;
            }
            item.DownloadStatus = status;
            item.Error = new KDAError { Message = errorMessage };
            await _kdaItemStore.UpdateAsync(item);
            this.Log().Info($"HandleErrorStatusCase: finished, downloadStatus: {item.DownloadStatus}");
        }

        private async Task GetItem(KdaStoreItem item)
        {
            this.Log().Info($"GetItem: Getting item selection status was {item.IsSelected}, id {item.Id}");
            // Refreshes the in-memory item with the stored status and selection before the error
            // status overwrites them.
            var result = await (await _kdaItemStore.QueryAsync(x => x.Id == item.Id)).FirstOrDefaultAsync();
            item.DownloadStatus = result.DownloadStatus;
            item.IsSelected = result.IsSelected;
            this.Log().Info($"GetItem: Getting item selection status is {item.IsSelected}, id {item.Id}");

        }

        /// <summary>
        /// Sets the item being processed back to pending and clears its selection, so it waits in
        /// the queue again.
        /// </summary>
        private async Task ResetForNextDownloadAsync()
        {
            this.Log().Info("ResetForNextDownloadAsync: Resetting downloading status to pending");
            var item = await _kdaItemStore.SelectProcessingItem();
            if (item != null)
            {
                this.Log().Info($"ResetForNextDownloadAsync: Finding downloading items with item index {item.Id}");
                item.DownloadStatus = DownloadStatus.Pending;
                item.IsSelected = false;
                await _kdaItemStore.UpdateAsync(item);
            }
        }

        /// <summary>
        /// If there is no connection, cancel the current download and set the processing score back to pending
        /// </summary>
        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            this.Log().Info("OnConnectivityChanged");
            if (e.IsConnected == false)
            {
                CancelCurrentTask();
                // This blocks the connectivity event thread until the store update has finished.
                ResetForNextDownloadAsync().GetAwaiter().GetResult();
            }
        }
    }
}
