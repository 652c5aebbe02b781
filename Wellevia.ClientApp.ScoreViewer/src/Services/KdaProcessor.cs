/*
 * Runs a background download queue for offline scores. Start opens the item store and polls it
 * each second, taking the oldest Pending item while the device is connected and the subscription
 * is valid. Local uploads have their page list read, saved as Downloaded and cached; remote items
 * are marked InProgress, have their first pages fetched in batches of four, then their page list
 * re-read, each page frame cached on disk, and are marked Downloaded. Stop and Dispose cancel the
 * token source shared by the loop and caching, and a lost connection publishes a cancel message
 * and resets the InProgress item to Pending.
 */
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Messages;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Wellevia.Shared;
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
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Utils;
using Plugin.Connectivity.Abstractions;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class KdaProcessor : IKdaProcessor, IDisposable
    {
        /// <summary>
        /// Retry counts under this value are raised by one on each Error result in
        /// HandleErrorStatusCase; from this value on they stay as they are.
        /// </summary>
        public const int MaxRetryAttempts = 3;

        /// <summary>
        /// Guards the running flag in Start's exit paths, Stop and Dispose; being static, it is
        /// shared by every instance of the class.
        /// </summary>
        private static readonly object _syncRoot = new object();
        /// <summary>
        /// Serializes the running check in Start so two overlapping calls cannot both begin a loop;
        /// also static and shared across instances.
        /// </summary>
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
        /// <summary>
        /// Starts at -1, which CancelCurrentTask reads as no download started; it rises by one when
        /// a remote item turns InProgress and again after each cache pass.
        /// </summary>
        private int _currentDownloadIndex;
        private bool _disposed;
        /// <summary>
        /// True from a successful Start until its loop ends; Stop, Dispose and
        /// OnConnectivityChanged act only while it is set.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Made anew on each Start; its token also cancels the preview downloads and the page
        /// caching of the current item.
        /// </summary>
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
            _currentDownloadIndex = -1;
            _messenger = messenger;
            _dynamicSeatsService = dynamicSeatsService;
            _log = Mvx.Resolve<IMvxLog>();
            _dataStoreFactory = dataStoreFactory;
            _dialogService = dialogService;

            // Dispose removes this handler again, so a disposed processor no longer reacts to
            // connectivity changes.
            _connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        public async Task<KdaStoreItem> GetSelectedKdaFiles()
        {
            return await _kdaItemStore.GetOldestItemWithStatus(new List<DownloadStatus> { DownloadStatus.InProgress });
        }

        public async Task<KdaStoreItem> SelectScore(string id)
        {
            return await _kdaItemStore.GetItemAsync(id);
        }

        public async Task Start()
        {
            // A call made while this instance's loop is running returns at once without touching
            // the store or the token source.
            lock (_startLock)
            {
                if (_isRunning) return;

                // The data store is created here and not in the constructor, so the selection
                // methods need Start to have run first.
                _kdaItemStore = _dataStoreFactory.GetDataStore<KdaItemDataStore>();

                _isRunning = true;
                _cts = new CancellationTokenSource();
            }

            try
            {
                var token = _cts.Token;
                // The loop ends when the token is cancelled or when a download throws; each pass
                // handles at most one item.
                while (!token.IsCancellationRequested)
                {
                    if (_connectivity.IsConnected &&
                        _userProfileManager.HasValidSubscription())
                    {
                        var item = await _kdaItemStore.GetOldestItemWithStatus(new List<DownloadStatus> { DownloadStatus.Pending });
                        if (item != null)
                        {
                            try
                            {
                                await DownloadItemAsync(item);
                            }
                            finally
                            {
                                // Runs whether or not the download threw: if connection or
                                // subscription was lost meanwhile, the item goes back to Pending
                                // with its retry count cleared so a later pass starts it fresh.
                                if (!_connectivity.IsConnected ||
                                    !_userProfileManager.HasValidSubscription())
                                {
                                    item.DownloadStatus = (int)DownloadStatus.Pending;
                                    item.RetryCount = 0;
                                    await _kdaItemStore.AddOrUpdateItemAsync(item);
                                }
                            }
                        }
                    }

                    // The one-second wait also watches the token, so Stop during the wait ends the
                    // loop through OperationCanceledException.
                    await Delay(1000, token);
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation, whether raised by the delay, the caching loop or the preview
                // downloads, ends up here as a warning; other exceptions leave Start after the
                // finally block.
                _log.Warn("Operation cancelled", ex);
                lock (_syncRoot)
                {
                    _isRunning = false;
                }
            }
            finally
            {
                lock (_syncRoot)
                {
                    _isRunning = false;
                }
            }
        }

        /// <summary>
        /// Stop donwload in progress.
        /// </summary>
        public void Stop()
        {
            lock (_syncRoot)
            {
                // The check also covers the time before the first Start, when no token source
                // exists yet.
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
            if (_currentDownloadIndex > -1)
            {
                _log.Info($"Cancelling download of current index {_currentDownloadIndex}");
                // Only a message is published; subscribers do the cancelling, and the processor's
                // own token is left alone.
                this._messenger.Publish(new CancelDownloadMessage(this, _currentDownloadIndex));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            lock (_syncRoot)
            {
                if (_disposed)
                    return;

                if (disposing)
                {
                    // A running loop is cancelled through its token before the connectivity
                    // handler is unhooked.
                    if (_isRunning) _cts.Cancel();

                    _connectivity.ConnectivityChanged -= OnConnectivityChanged;
                }

                _disposed = true;
            }
        }

        private async Task DownloadItemAsync(KdaStoreItem kdaItem)
        {
            // Local uploads take a shorter path with no preview step; every other item goes
            // through the remote download.
            if (kdaItem.IsLocalUpload)
            {
                _log.Info($"DownloadItemAsync: DownloadLocalUploadItem");
                await DownloadLocalUploadItem(kdaItem);
            }
            else
            {
                _log.Info($"DownloadItemAsync: DownloadItemAsync");
                await DownloadRemoteItem(kdaItem);
            }

            // The lists that show the item follow its new state.
            var stored = await _kdaItemStore.GetItemAsync(kdaItem.Id);
            if (stored != null)
                _messenger.Publish(new OfflineChangedMessage(this, stored, MessageType.ItemStatusChanged));
        }

        private async Task DownloadLocalUploadItem(KdaStoreItem kdaItem)
        {
            var pages = await _kdaPageLoader.DownloadPagesMetadata(kdaItem, ScoreSourceType.LocalUpload);
            // All pages share one access flag, taken from the dynamic seat of the current user.
            var dynamicAccess = _dynamicSeatsService.GetDynamicSeatAccess(_userProfileManager.Profile.UserId);
            kdaItem.Pages = pages.Select(x => new Page { HasAccess = dynamicAccess }).ToList();
            kdaItem.PageCount = pages.Count;
            // Any non-empty page list gets LoadAheadNumber as its preview count, whatever the
            // actual number of pages.
            kdaItem.PreviewPagesCount = pages.Count > 0 ? ScoreDatasource.LoadAheadNumber : 0;
            kdaItem.Content = await _pageListSerializer.Serialize(pages);
            // A local upload is marked Downloaded and saved before its pages are cached.
            kdaItem.DownloadStatus = (int)DownloadStatus.Downloaded;
            await _kdaItemStore.AddOrUpdateItemAsync(kdaItem);

            await CachePagesAsync(kdaItem, ScoreSourceType.LocalUpload, pages); // Calling cache pages for consistency
        }

        private async Task DownloadRemoteItem(KdaStoreItem kdaItem)
        {
            var sourceType = GetSourceType(kdaItem);
            var pages = await _kdaPageLoader.DownloadPagesMetadata(kdaItem, sourceType);

            var dynamicAccess = _dynamicSeatsService.GetDynamicSeatAccess(_userProfileManager.Profile.UserId);
            // The null-conditional calls keep a null page list from throwing before the null check
            // further down.
            kdaItem.Pages = pages?.Select(x => new Page { HasAccess = dynamicAccess }).ToList();
            kdaItem.PreviewPagesCount = pages?.Count > 0 ? ScoreDatasource.LoadAheadNumber : 0;
            kdaItem.Content = pages == null ? null : await _pageListSerializer.Serialize(pages);

            // This save happens before the null check, so an item whose page list came back null
            // is stored with no content and its status unchanged.
            await _kdaItemStore.AddOrUpdateItemAsync(kdaItem);

            if (pages == null)
            {
                _log.Error($"DownloadItemAsync: pages were NULL, downloadStatus: {kdaItem.DownloadStatus}");
                return;
            }

            _log.Info($"DownloadItemAsync: pages downloaded, downloadStatus: {kdaItem.DownloadStatus}, count: {pages.Count}");
            // InProgress makes this the item GetSelectedKdaFiles returns and the one a connection
            // loss resets to Pending.
            kdaItem.DownloadStatus = (int)DownloadStatus.InProgress;

            _currentDownloadIndex++;
            _log.Info($"DownloadItemAsync: current download index: {_currentDownloadIndex}, item {kdaItem.Id}");

            await _kdaItemStore.AddOrUpdateItemAsync(kdaItem);

            // Only pages with a number above zero count as previews; at most LoadAheadNumber of
            // them are taken.
            var result = await DownloadPreviewPages(kdaItem, sourceType, pages.Where(x => x.PageNumber > 0).Take(Math.Min(ScoreDatasource.LoadAheadNumber, pages.Count)).ToList(), _cts.Token);

            // On Error or Pending the item is handed to HandleErrorStatusCase and no pages are
            // cached.
            if (result.status != DownloadStatus.Downloaded)
            {
                await HandleErrorStatusCase(kdaItem, result.status, result.errorMessage);
                return;
            }

            // The page list is fetched again after the previews, and this second list is what gets
            // stored and cached.
            pages = await _kdaPageLoader.DownloadPagesMetadata(kdaItem, sourceType);

            // The item is reloaded so that changes made in the store during the preview download
            // are kept.
            kdaItem = await _kdaItemStore.GetItemAsync(kdaItem.Id);
            kdaItem.Pages = pages?.Select(x => new Page { HasAccess = dynamicAccess }).ToList();
            kdaItem.PageCount = pages.Count;
            kdaItem.PreviewPagesCount = pages.Count > 0 ? ScoreDatasource.LoadAheadNumber : 0;
            kdaItem.Content = await _pageListSerializer.Serialize(pages);
            // A successful preview pass clears the retry count built up by earlier Error results.
            kdaItem.RetryCount = 0;

            // The reloaded item keeps its stored status, normally InProgress from the earlier
            // save, while its pages are cached.
            await _kdaItemStore.AddOrUpdateItemAsync(kdaItem);
            _log.Info($"DownloadItemAsync: item {kdaItem.Id} {(DownloadStatus)kdaItem.DownloadStatus}");

            await CachePagesAsync(kdaItem, sourceType, pages);

            // Downloaded is set only once caching returns; a cancellation during caching throws
            // past this line and leaves the item as last saved.
            kdaItem.DownloadStatus = (int)DownloadStatus.Downloaded;
            await _kdaItemStore.AddOrUpdateItemAsync(kdaItem);
        }

        /// <summary>
        /// Returns the number of page frames processed, or 0 when no disk cache exists for the
        /// item's key; neither caller uses the value.
        /// </summary>
        private async Task<int> CachePagesAsync(KdaStoreItem kdaItem, ScoreSourceType sourceType, List<PageModel> renderedPages)
        {
            //get disk cache
            var name = $"{_cacheKeyGenerator.Get(kdaItem.Id)}";
            var diskCache = _scoreDiskCacheFactory.Get(name);
            if (diskCache == null)
            {
                return 0;
            }

            var cancellationToken = _cts.Token;

            // Pairs every main frame with its page only to count them: three pages with two main
            // frames each give a total of 6.
            var pagesWithFrames = renderedPages.SelectMany(pageModel => HelperMethods.ReadMainFrameFromKda(pageModel)
                .Select(frame => new
                {
                    frame,
                    page = pageModel
                })).ToArray();

            var total = pagesWithFrames.Count();
            var current = 0;

            // Walks the same frames again as (page, instrument id) pairs, caching one frame's data
            // per step.
            foreach (var (page, instrumentId) in renderedPages.SelectMany(pageModel => HelperMethods.ReadMainFrameFromKda(pageModel).Select(frame => frame.InstrumentId)
                    .Select(instrumentId => (page: pageModel, instrumentId: instrumentId))))
            {
                _log.Info($"Progress {++current}/{total}");

                // Progress is written before the frame is cached, so with a total of 6 the first
                // step reports 1/6 before anything is cached.
                _kdaItemStore.UpdateProgressCount(new ProgressCount
                {
                    Current = current,
                    Total = total
                });
                // Checked per frame, so Stop or Dispose ends caching within one frame and throws
                // out of the whole download.
                cancellationToken.ThrowIfCancellationRequested();

                await CachePageAsync(diskCache, kdaItem, sourceType, page, instrumentId);
            }

            await diskCache.FlushAsync();
            // The download index rises again here, on top of the rise when a remote item turned
            // InProgress.
            _log.Info($"DownloadItemAsync: {++_currentDownloadIndex}");

            return current;
        }

        private async Task CachePageAsync(IScoreDiskCache diskCache, KdaStoreItem kdaItem, ScoreSourceType sourceType, PageModel page, string instrumentId)
        {
            // A missing page or an empty instrument id is skipped without downloading anything.
            if (page == null || string.IsNullOrEmpty(instrumentId))
                return;

            // Each page is stored under the key of its id; a page already cached is kept.
            var key = _cacheKeyGenerator.Get(instrumentId);
            if (await diskCache.ExistsAsync(key))
                return;

            // The instrument id, not the page id, is what the page loader is asked for.
            var data = await _kdaPageLoader.DownloadPage(kdaItem, instrumentId, sourceType);

            // Each page is rendered once it is here, as the viewer will draw it.
            new PageModelState(page, data, data != null).GetBitmap()?.Dispose();
            // A null download is still passed to the render step with its flag false, but is not
            // queued for saving.
            if (data != null)
                await diskCache.AddToSavingQueueIfNotExistsAsync(key, data);
        }

        /// <summary>
        /// Source of the item's pages: local uploads and user files by their flags, uploads and
        /// previews by the kind of link the item was made from, otherwise the publisher's part.
        /// </summary>
        private static ScoreSourceType GetSourceType(KdaStoreItem kdaItem)
        {
            if (kdaItem.IsLocalUpload)
                return ScoreSourceType.LocalUpload;
            if (!string.IsNullOrEmpty(kdaItem.UserFileRefId))
                return ScoreSourceType.UserFileRef;
            // ResourceType is a stored int cast to LinkType; any value not listed, including ones
            // outside the enum, falls to Publisher.
            switch ((LinkType)kdaItem.ResourceType)
            {
                case LinkType.Uploads:
                case LinkType.UploadInPlaylist:
                    return ScoreSourceType.User;
                case LinkType.Preview:
                    return ScoreSourceType.Preview;
                default:
                    return ScoreSourceType.Publisher;
            }
        }

        /// <summary>
        /// Fetches pages in batches of four. A batch with a failure ends the run as Error, and
        /// losing the connection before a page ends it as Pending.
        /// </summary>
        private async Task<(DownloadStatus status, string errorMessage)> DownloadPreviewPages(KdaStoreItem item, ScoreSourceType sourceType, IEnumerable<PageModel> pages, CancellationToken token)
        {
            var tasks = new List<Task<(DownloadStatus status, string errorMessage)>>();
            foreach (var page in pages)
            {
                // Connectivity is checked before each page is queued; a loss returns Pending at
                // once, without awaiting tasks already started.
                if (!_connectivity.IsConnected)
                {
                    _log.Warn($"DownloadPreviewPages: return pending");
                    return (status: DownloadStatus.Pending, errorMessage: string.Empty);
                }

                // A page without PageId falls back to its Id; a null byte array counts as Error,
                // and the continuation is tied to the token so cancelling it cancels the result.
                tasks.Add(_kdaPageLoader.DownloadPage(item, page.PageId ?? page.Id, sourceType)
                    .ContinueWith(t => t.Result != null
                        ? (status: DownloadStatus.Downloaded, errorMessage: string.Empty)
                        : (status: DownloadStatus.Error, errorMessage: string.Empty), token));

                // Every fourth queued page waits for the whole batch: with 6 pages, pages 1 to 4
                // are awaited here and pages 5 and 6 after the loop.
                if (tasks.Count == 4)
                {
                    var previewResults = (await WhenAll(tasks)).ToArray();

                    if (previewResults.Any(x => x.status == DownloadStatus.Error))
                    {
                        return (status: DownloadStatus.Error, errorMessage: string.Empty);
                    }

                    if (previewResults.Any(x => x.status == DownloadStatus.Pending))
                    {
                        return (status: DownloadStatus.Pending, errorMessage: string.Empty);
                    }

                    tasks.Clear();
                }

                // Between pages, a cancelled token ends the run by throwing rather than by
                // returning a status.
                token.ThrowIfCancellationRequested();
            }

            // With no pages at all the list is empty and the result falls through to Downloaded.
            var results = await WhenAll(tasks);

            // Error wins over Pending, and only a set without either counts as Downloaded.
            return results.Any(r => r.status == DownloadStatus.Error)
                ? results.FirstOrDefault(r => r.status == DownloadStatus.Error)
                : results.Any(r => r.status == DownloadStatus.Pending)
                    ? results.FirstOrDefault(r => r.status == DownloadStatus.Pending)
                    : (status: DownloadStatus.Downloaded, errorMessage: string.Empty);
        }

        /// <summary>
        /// Reloads status and retry count from the store, updates the retry count by case, then
        /// saves the item under the given status and message; for example a stored RetryCount of 1
        /// with an Error result is saved as Error with RetryCount 2.
        /// </summary>
        private async Task HandleErrorStatusCase(KdaStoreItem item, DownloadStatus status, string errorMessage)
        {
            switch (status)
            {
                case DownloadStatus.Error:
                    _log.Warn($"HandleErrorStatusCase: Failed");
                    await GetItem(item);
                    if (item.RetryCount < MaxRetryAttempts)
                    {
                        item.RetryCount += 1;
                    }
                    else
                    {
                        item.DownloadStatus = (int)status;
                    }
                    break;
                case DownloadStatus.Pending:
                    _log.Warn($"HandleErrorStatusCase: Pending");
                    await GetItem(item);
                    item.DownloadStatus = (int)status;
                    item.RetryCount = 0;
                    break;
                default:
                    _log.Error($"HandleErrorStatusCase: Download status was not as expected, downloadStatus: {status}");
                    break;
            }
            // Whatever the branch set, the passed status is written here, so an Error at
            // MaxRetryAttempts and one below it are both stored as Error.
            item.DownloadStatus = (int)status;
            item.DownloadError = errorMessage;
            await _kdaItemStore.AddOrUpdateItemAsync(item);
            _log.Info($"HandleErrorStatusCase: finished, downloadStatus: {(DownloadStatus)item.DownloadStatus}");
        }

        /// <summary>
        /// Copies only status and retry count from the stored copy; the item's other fields keep
        /// their in-memory values.
        /// </summary>
        private async Task GetItem(KdaStoreItem item)
        {
            _log.Info($"GetItem: Getting item status was {(DownloadStatus)item.DownloadStatus}, id {item.Id}");
            // Refreshes the in-memory item with the stored status and retry count before the
            // error status overwrites them.
            var result = await _kdaItemStore.GetItemAsync(item.Id);
            item.DownloadStatus = result.DownloadStatus;
            item.RetryCount = result.RetryCount;
            _log.Info($"GetItem: Getting item status is {(DownloadStatus)item.DownloadStatus}, id {item.Id}");

        }

        /// <summary>
        /// Sets the item being processed back to pending, so it waits in the queue again.
        /// </summary>
        private async Task ResetForNextDownloadAsync()
        {
            _log.Info("ResetForNextDownloadAsync: Resetting downloading status to pending");
            // The item to reset is found by the same oldest-InProgress rule that
            // GetSelectedKdaFiles uses.
            var item = await _kdaItemStore.GetOldestItemWithStatus(new List<DownloadStatus> { DownloadStatus.InProgress });
            if (item != null)
            {
                _log.Info($"ResetForNextDownloadAsync: Finding downloading items with item index {item.Id}");
                item.DownloadStatus = (int)DownloadStatus.Pending;
                await _kdaItemStore.AddOrUpdateItemAsync(item);
            }
        }

        /// <summary>
        /// If there is no connection while downloads run, cancel the current download and set the processing score back to pending
        /// </summary>
        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            _log.Info("OnConnectivityChanged");
            // Reconnecting does nothing here; only a loss while the loop runs triggers the cancel
            // and reset.
            if (e.IsConnected == false && _isRunning)
            {
                CancelCurrentTask();
                // The handler blocks until the store update finishes, so the reset is saved before
                // the event returns.
                ResetForNextDownloadAsync().GetAwaiter().GetResult();
            }
        }
    }
}
