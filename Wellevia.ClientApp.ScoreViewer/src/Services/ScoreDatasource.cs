/*
 * Keeps the page list of one opened score and fetches its pages in the background into that
 * score's disk cache, starting with the page in view. Prepare loads the page list, indexes it in
 * Data, picks the starting page, then calls StartDownload and ScheduleDownload;
 * RequestPriorityDownload moves the current page and schedules again. ScheduleDownload refills a
 * shared priority queue, and each run queues three thread-pool workers that drain it, moving every
 * page's ProcessState through Downloading and Prerendering to ReadyToRender or DownloadFailed.
 * GetPage reads from the cache and falls back to a direct download. AddRef, Release and TryCleanup
 * count users, and downloads are cancelled only once none is left.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using KdaViewer.Models;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Wellevia.DynamicSymbols.SkiaSharp.Extensions;
using Wellevia.Platform.Contracts;
using Wellevia.Shared;
using Priority_Queue;
using SkiaSharp;
using Polly;
using Polly.Timeout;
using Polly.Retry;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public partial class ScoreDatasource : IScoreDatasource, IScorePageData
    {
        /// <summary>
        /// How many pages after the current one are queued as look-ahead; with current page 5,
        /// pages 6, 7, 8 and 9 qualify.
        /// </summary>
        public const int LoadAheadNumber = 4;
        /// <summary>
        /// Retries on HttpRequestException wait attempt-number seconds, so 1 s, 2 s and 3 s, for at
        /// most four tries in all.
        /// </summary>
        public const int MaxRetryAttempts = 3;
        protected readonly IDownloadReporting _downloadReporting;
        private readonly IScoreDiskCacheFactory _scoreDiskCacheFactory;
        private readonly ICacheKeyGenerator _cacheKeyGenerator;
        private readonly ILocalUploadDataSource _localUploadParseService;
        private readonly IScreenInfo _screenInfo;
        private readonly IMvxLog _log;
        private readonly IDataStore<KdaStoreItem> _kdaItemStore;
        private readonly IPagesource _pagesource;
        private readonly IKdaViewMode _kdaViewMode;
        private readonly IPageListSerializer _pageListSerializer;
        private readonly IErrorReporter _errorReporter;
        private readonly IMvxMessenger _messenger;
        private readonly IKdaProcessor _kdaProcessor;
        /// <summary>
        /// Workers queued per download run; every run adds this many, and all of them drain the
        /// same queue.
        /// </summary>
        private const int _maxWorkerThreads = 3;
        
        /// <summary>
        /// Built as publisher_id_version in StartDownload and sent with Released; it keeps its
        /// previous value when either id is blank.
        /// </summary>
        private string _instrumentVersionId;
        
        private KdaSettings _settings;
        
        /// <summary>
        /// Shared by every worker; SimplePriorityQueue hands out the lowest priority value first,
        /// so the negative priority of the current page beats the look-ahead priorities 0 to 3.
        /// </summary>
        private SimplePriorityQueue<PageModel> _downloadQueue;
        /// <summary>
        /// Feeds the current page's priority; it starts at 0 because _currentPage is still null in
        /// the constructor, and it drops by one each scheduling pass.
        /// </summary>
        private int _priorityParam;
        /// <summary>
        /// AddRef raises it and Release lowers it; TryCleanup cancels only when it is not positive.
        /// </summary>
        private int refCount;

        private IList<PageModel> _pages;
        private ISet<PageModel> _failedPages;
        /// <summary>
        /// Keyed by PageId, else Id, else the page number as text; on a duplicate key the later
        /// page wins.
        /// </summary>
        private IDictionary<string, PageModel> _data;
        
        private ScoreModel _score;
        
        private bool _isDownloading;
        private bool _isGeneratingThumbnails;

        private IAsyncPolicy _apiCallPolicy;
        /// <summary>
        /// Its token is shared by the start tasks and all workers; cancelling it stops every run
        /// that holds it.
        /// </summary>
        private CancellationTokenSource _cancellationSource;

        /// <summary>
        /// Handed to the thread pool as an object, so each worker gets the score and token of the
        /// run that queued it.
        /// </summary>
        private struct DownloadState
        {
            public ScoreModel ScoreModel;
            public CancellationToken CancellationToken;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreDatasource(IPagesource pagesource, IScoreDiskCacheFactory scoreDiskCacheFactory, ICacheKeyGenerator cacheKeyGenerator, IDownloadReporting downloadReporting, IKdaViewMode kdaViewMode, IDataStore<KdaStoreItem> kdaStoreItem, IPageListSerializer pageListSerializer, IErrorReporter errorReporter, IMvxMessenger messenger, IKdaProcessor kdaProcessor, ILocalUploadDataSource localUploadParseService)
        {
            _localUploadParseService = localUploadParseService;
            _log = MvvmCross.Mvx.Resolve<IMvxLog>();
            _pagesource = pagesource;
            _screenInfo = MvvmCross.Mvx.Resolve<IScreenInfo>();
            _scoreDiskCacheFactory = scoreDiskCacheFactory;
            _cacheKeyGenerator = cacheKeyGenerator;
            _downloadReporting = downloadReporting;
            _kdaViewMode = kdaViewMode;
            _kdaItemStore = kdaStoreItem;
            _pageListSerializer = pageListSerializer;
            _errorReporter = errorReporter;
            _messenger = messenger;
            _kdaProcessor = kdaProcessor;
            
            _priorityParam = -(_currentPage?.PageNumber ?? 0);
            _downloadQueue = new SimplePriorityQueue<PageModel>();
            
            // Every finished background download triggers a check of the cached version number.
            _downloadReporting.DownloadFinished += DownloadReporting_DownloadFinished;
            _apiCallPolicy = Policy.Handle<HttpRequestException>().WaitAndRetryAsync(MaxRetryAttempts, attempt => TimeSpan.FromSeconds(attempt));
        }


        public event EventHandler<string> Released;

        public event EventHandler<ThumbnailModel> ThumbnailAvailable;
        
        public IList<PageModel> Pages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _pages; }
        }

        public IDictionary<string, PageModel> Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _data; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(string key)
        {
            EnsureInit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRef()
        {
            ++refCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            // Only the step from 1 to 0 raises Released; a Release without a matching AddRef takes
            // the count below zero and raises nothing.
            if (--refCount == 0)
            {
                EnsureInit();
                Released?.Invoke(this, _instrumentVersionId);
            }
        }

        /// <summary>
        /// Invokes new task according to user interaction
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScheduleDownload()
        {
            // Nothing is scheduled before StartDownload has set the score and settings.
            if (_settings == null || _score == null)
            {
                return;
            }

            // When every page is ready, the cached version number is checked instead of waiting
            // for a download report.
            if (_pages.All(p => p.ProcessState == PageProcessStates.ReadyToRender))
            {
                CheckAndUpdateVersionNumber();
            }
            
            // The current page is taken regardless of its state; workers skip it unless it is
            // NotReady, DownloadFailed or Cancel.
            PageModel[] highPriorityPages = _pages.Where(p => p.PageNumber == _currentPage.PageNumber).ToArray();
            // With current page 5 this takes pages 6 to 9, but only those NotReady or Cancel; a
            // DownloadFailed page is fetched again only once it becomes the current page.
            PageModel[] lowPriorityPages = _pages.Where(p => p.PageNumber >= _currentPage.PageNumber &&
                                                   p.PageNumber <= _currentPage.PageNumber + LoadAheadNumber &&
                                                   p.PageNumber != _currentPage.PageNumber && (p.ProcessState == PageProcessStates.NotReady ||
                                                                               p.ProcessState == PageProcessStates.Cancel)).ToArray();
            
            // The current page is always in highPriorityPages when it is in _pages, so this branch
            // is reached only when no page has the current page number, such as a negative one
            // that StartDownload dropped.
            if (0 == highPriorityPages.Length + lowPriorityPages.Length)
            {
                // The flag is set and cleared within this call, so it only keeps this block from
                // running inside itself.
                if (_isGeneratingThumbnails == false)
                {
                    _isGeneratingThumbnails = true;
                    try
                    {
                        // Looks for a page strictly between ThumbnailPageIndex and
                        // ThumbnailPageIndex + 4; with index 2 that is pages 3, 4 or 5.
                        var thumbnail = _pages.Where(p => p.PageNumber < _score.ThumbnailPageIndex + LoadAheadNumber && p.PageNumber > _score.ThumbnailPageIndex).FirstOrDefault();

                        if (thumbnail != null)
                        {
                            // Starts a run over whatever the queue still holds; the queue is not
                            // refilled here.
                            var downloadtask = Task.Factory.StartNew(() => DownloadAndProcess(_score, _cancellationSource.Token), _cancellationSource.Token);
                            return;
                        }
                    }
                    finally
                    {
                        _isGeneratingThumbnails = false;
                    }
                    
                    return;
                }            
                else
                {
                    return;
                }
            }
            
            if (_score != null && _settings != null && (highPriorityPages.Length > 0 || lowPriorityPages.Length > 0))
            {
                // Clearing drops the order built for the previous current page; pages a worker
                // already took keep going.
                _downloadQueue.Clear();
                _priorityParam--;
                for (int i = 0; i < highPriorityPages.Length; i++)
                {
                    // Priority is -(_priorityParam + 10000); on the first pass _priorityParam is
                    // -1, giving -9999, and on the second -9998, still far below the look-ahead
                    // values.
                    _downloadQueue.Enqueue(highPriorityPages[i], -(_priorityParam + 10000));
                }

                for (int i = 0; i < lowPriorityPages.Length; i++)
                {
                    // The look-ahead pages get 0, 1, 2, 3 in page order, so nearer pages come out
                    // first.
                    _downloadQueue.Enqueue(lowPriorityPages[i], i);
                }
                
                // Each scheduling pass starts another run and so three more workers; the lambda
                // reads _cancellationSource when it runs.
                var downloadtask = Task.Factory.StartNew(() => DownloadAndProcess(_score, _cancellationSource.Token), _cancellationSource.Token);
                
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartDownload(ScoreModel score, KdaSettings settings)
        {
            _score = score;
            _settings = settings;

            _cancellationSource = new CancellationTokenSource();
            if (string.IsNullOrWhiteSpace(_score.Item.PublisherId) == false && string.IsNullOrWhiteSpace(_score.Item.Id) == false)
            {
                // For publisher "p", id "42" and version 3 this gives "p_42_3"; a null version
                // leaves it ending in "p_42_".
                _instrumentVersionId = $"{ _score.Item.PublisherId }_{ _score.Item.Id }_{ _score.Item.Version }";                
            }

            // The reset runs before the filter, so pages with negative numbers are set NotReady
            // too, though they are then dropped from _pages.
            _pages =  _score.Pages.Select(pageSource =>
                    {
                        // Every page of the score starts out not ready.
                        pageSource.ProcessState = PageProcessStates.NotReady;
                        return pageSource;
                    })
                    .OrderBy(pm => pm.PageNumber)
                    .Where(xp => xp.PageNumber >= 0)
                    .ToList();

            // This source replaces the one created above; its token goes to the task scheduler
            // and, read again when the lambda runs, to the workers.
            _cancellationSource = new CancellationTokenSource();
            var task = Task.Factory.StartNew(() => DownloadAndProcess(score, _cancellationSource.Token), _cancellationSource.Token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadAndProcess(ScoreModel score, CancellationToken cancellationToken)
        {
            RecheckDownload(new DownloadState() { ScoreModel = score, CancellationToken = cancellationToken });              
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecheckDownload(DownloadState state)
        {
            // An empty queue starts no workers; the run StartDownload begins from Prepare can land
            // here before ScheduleDownload has filled the queue.
            if (_downloadQueue.Count == 0)
            {
                return;
            }

            // A cancelled run marks every page not yet ready Cancel so the next scheduling pass
            // picks them up again as look-ahead pages.
            if (state.CancellationToken.IsCancellationRequested)
            {
                foreach (var page in _pages.Where(p => p.ProcessState != PageProcessStates.ReadyToRender))
                {
                    page.ProcessState = PageProcessStates.Cancel;
                }
                return;
            }
            
            // Each worker clears this flag when it finishes, so the first worker to end sets it
            // false while others may still run.
            _isDownloading = true;

            // Raising the pool minimums to six worker and six I/O threads lets queued workers
            // start at once instead of waiting for the pool to grow.
            ThreadPool.SetMinThreads(6, 6);

            for (var i = 0; i < _maxWorkerThreads; i++)
            {
                ThreadPool.QueueUserWorkItem(DownloadWorker, state);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadWorker(object state)
        {
            // Any other state object makes the worker return without work.
            if (state is DownloadState downloadState)
            {
                if (downloadState.CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                
                // Returns null when the run is cancelled or the queue is empty, which ends the
                // loop below.
                Func<PageModel> dequeueAction = () =>
                {
                    if (downloadState.CancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                
                    if (_downloadQueue.Count > 0)
                    {
                        return _downloadQueue.TryDequeue(out var next) ? next : null;
                    }
                
                    return null;
                };
                
                for (var page = dequeueAction(); page != null && !downloadState.CancellationToken.IsCancellationRequested; page = dequeueAction())
                {
                    try
                    {
                        // Pages already downloading, prerendering or ready are dequeued and skipped
                        // without work; pages a cancelled run left are loaded again.
                        if (page.ProcessState == PageProcessStates.NotReady || page.ProcessState == PageProcessStates.DownloadFailed || page.ProcessState == PageProcessStates.Cancel)
                        {
                            // The run may have been cancelled between dequeue and this check; the
                            // throw lands in the cancellation catch and ends this worker.
                            downloadState.CancellationToken.ThrowIfCancellationRequested();
                            
                            page.ProcessState = PageProcessStates.Downloading;
                            // Every page is fetched at the score's own version.
                            var scoreVersion = _score.Item.Version;
                            // The same key GetPage uses, so a page stored by either path is found
                            // by the other.
                            var pageCacheKey = _cacheKeyGenerator.Get(page.PageId ?? page.Id);
                            if (ScoreCache != null)
                            {
                                var pageCache = ScoreCache;
                                // Blocks this pool thread until the cache answers; the worker
                                // handles one page at a time.
                                var item = pageCache.ExistsAsync(pageCacheKey).GetAwaiter().GetResult();

                                // A page already in the score's disk cache is not downloaded
                                // again.
                                if (item)
                                {
                                    page.ProcessState = PageProcessStates.ReadyToRender;
                                    // A page found in the cache skips the download and the worker
                                    // moves to the next dequeued page.
                                    continue;
                                }
                            }

                            // Blocks through all retries; an HttpRequestException left after the
                            // last retry reaches the general catch and marks the page
                            // DownloadFailed.
                            var bytes = Download(page, scoreVersion, downloadState.CancellationToken);

                            downloadState.CancellationToken.ThrowIfCancellationRequested();
                            
                            // A null or empty body fails the page without an exception and without
                            // a report to the error reporter.
                            if (bytes == null || bytes.Length == 0)
                            {
                                page.ProcessState = PageProcessStates.DownloadFailed;
                                continue;
                            }

                            page.ProcessState = PageProcessStates.Prerendering;
                            // A timed-out cache write throws IOException here, which reaches the
                            // general catch and fails the page.
                            var prerenderTask = Task.Run(async () =>
                            {
                                downloadState.CancellationToken.ThrowIfCancellationRequested();
                                // The page only becomes ReadyToRender once its download has
                                // been written to the score's disk cache.
                                await SaveToCacheAsync(pageCacheKey, bytes);
                                
                                downloadState.CancellationToken.ThrowIfCancellationRequested();
                                page.ProcessState = PageProcessStates.ReadyToRender;
                            }, downloadState.CancellationToken);

                            // Cancelling the token while waiting throws
                            // OperationCanceledException, which ends this worker.
                            prerenderTask.Wait(downloadState.CancellationToken);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // The page keeps its Downloading or Prerendering state; workers skip it
                        // until a cancelled run marks it Cancel or StartDownload resets it.
                        break;
                    }
                    catch (Exception e)
                    {
                        _log.ErrorException("Failed to process page", e);

                        // A page that became ready before the failure keeps that state, so later
                        // passes do not fetch it again.
                        if (page.ProcessState != PageProcessStates.ReadyToRender)
                        {
                            page.ProcessState = PageProcessStates.DownloadFailed;
                        }
                        
                        // The report holds the page number plus the exception text, source, stack
                        // trace and message.
                        _errorReporter.ReportException($"Failed to process page. {page.PageNumber}, multiple attempts. タイムアウト:"  + e.ToString() + " - Source:" + e.Source + " - StackTrace:" + e.StackTrace + " - Message:" + e.Message);
                    }
                }

                // Reached when the queue runs dry or the run is cancelled.
                _isDownloading = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureInit()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadReporting_DownloadFinished(object sender, DownloadReportModel e)
        {
            EnsureInit();
            // Every download report, whichever score it concerns, leads to a check against this
            // score's cache.
            CheckAndUpdateVersionNumber();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAndUpdateVersionNumber()
        {
            var versionCache = ScoreCache;
            {
                // A score without a version counts as version 0.
                var visibleVersion = _score.Item.Version ?? 0;

                var random = new Random();
                // Next(1, 10) yields 1 to 9, so the check waits 10 to 90 ms.
                var waitTime = random.Next(1, 10) * 10;
                // The async lambda is started but never awaited; StartNew's task ends at the first
                // await, and nothing waits for the rest.
                var task = Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(waitTime);
                    var exists = await versionCache.ExistsAsync(VersionNumberKey);
                    if (exists)
                    {
                        var versionNumberString = await ReadStringAsync(versionCache, VersionNumberKey);
                        // A missing or unparsable value gives 0; with visible version 0 that
                        // counts as a match and nothing is written.
                        int.TryParse(versionNumberString, out var versionNumber);
                        
                        // Written only when the key already exists and differs; with cached "2"
                        // and visible version 3, "3" replaces it.
                        if (versionNumber != visibleVersion)
                        {
                            _log.Info($"{nameof(CheckAndUpdateVersionNumber)}: Visible version: {visibleVersion} Local version: {_score.Item.Version} Current cache version: {versionNumber}");
                            await SaveStringAsync(versionCache, VersionNumberKey, visibleVersion
                                                                                                           .ToString());
                        }
                    }
                });

            }
        }

        /// <summary>
        /// Key of the score's version number in its disk cache.
        /// </summary>
        private const string VersionNumberKey = "VersionNumber";

        /// <summary>
        /// The page now in view; its pages around it are downloaded first.
        /// </summary>
        private PageModel _currentPage;

        /// <summary>
        /// The disk cache of the open score (null until a score is prepared), named as the
        /// background download names it, so pages either of them stored are found by the other.
        /// </summary>
        private IScoreDiskCache ScoreCache
        {
            // Each read asks the factory again for the cache named from the item's id.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _score?.Item == null ? null : _scoreDiskCacheFactory.Get(_cacheKeyGenerator.Get(_score.Item.Id)); }
        }

        /// <summary>
        /// Returns false while the source is still referenced; otherwise stops its downloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryCleanup()
        {
            if (refCount > 0)
            {
                return false;
            }

            // Running workers stop at their next token check; page states are left as they are.
            _cancellationSource?.Cancel();
            // Clearing stops workers that are still running from taking further pages.
            _downloadQueue.Clear();
            return true;
        }

        /// <summary>
        /// Makes the page the current one, so it and the pages after it are downloaded first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task RequestPriorityDownload(PageModel pageModel)
        {
            // Returns at once with a completed task; it does not wait for the page to be
            // downloaded.
            _currentPage = pageModel;
            ScheduleDownload();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads the page list of the score in the settings (the stored one for a score kept
        /// offline, else from its source) and starts downloading from the starting page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<ScoreDatasourcePrepareActionResult> Prepare(KdaSettings settings)
        {
            var item = settings?.Model;
            if (item == null)
            {
                return new ScoreDatasourcePrepareActionResult(false, false) { ErrorMessage = "No score to open" };
            }

            IList<PageModel> pages = null;
            // The stored page list is used only for a score marked Downloaded that has stored
            // content.
            if (item.DownloadStatus == (int)DownloadStatus.Downloaded && !string.IsNullOrEmpty(item.Content))
            {
                pages = await _pageListSerializer.TryDeserialize(item.Content);
            }

            if (pages == null || pages.Count == 0)
            {
                // Also used when the stored content deserializes to nothing or to an empty list.
                pages = await _pagesource.GetPagesAsync(settings.Source, item);
            }

            if (pages == null || pages.Count == 0)
            {
                return new ScoreDatasourcePrepareActionResult(false, false) { ErrorMessage = "The score has no pages" };
            }

            _data = new Dictionary<string, PageModel>();
            foreach (var page in pages)
            {
                _data[page.PageId ?? page.Id ?? page.PageNumber.ToString()] = page;
            }

            // A starting page not in the list falls back to the first page; with StartingPage 7
            // and pages 1 to 5, page 1 is current.
            _currentPage = pages.FirstOrDefault(p => p.PageNumber == settings.StartingPage) ?? pages[0];
            // The previous score's run is cancelled before StartDownload replaces the token
            // source.
            _cancellationSource?.Cancel();
            StartDownload(new ScoreModel(pages, item, settings.Source), settings);
            ScheduleDownload();
            return new ScoreDatasourcePrepareActionResult(false, true);
        }

        /// <summary>
        /// The page's bytes from the score's disk cache; a page not cached yet is downloaded and
        /// cached. Null when it cannot be had.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<Stream> GetPage(PageModel pageModel, bool useThumbnail = false)
        {
            var key = _cacheKeyGenerator.Get(pageModel.PageId ?? pageModel.Id);
            var cache = ScoreCache;
            // With no score prepared there is no cache, and null is returned without a download.
            var stream = cache == null ? null : await cache.TryGetStreamAsync(key);
            if (stream != null || _score == null)
            {
                return stream;
            }

            var bytes = await DownloadAsync(pageModel, CancellationToken.None);
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }

            // The write is only queued and not awaited; the caller gets the bytes from memory.
            await cache.AddToSavingQueueIfNotExistsAsync(key, bytes);
            return new MemoryStream(bytes);
        }

        /// <summary>
        /// Keeps the score for offline use; the background download fetches a score not yet
        /// downloaded. False when the score is not in the store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> EnableOffline(string instrumentId)
        {
            var item = await _kdaItemStore.GetItemAsync(instrumentId);
            if (item == null)
            {
                return false;
            }

            item.StoreOffline();
            // A score already downloaded keeps its status; any other is marked Pending with the
            // time it was queued.
            if (item.DownloadStatus != (int)DownloadStatus.Downloaded)
            {
                item.DownloadStatus = (int)DownloadStatus.Pending;
                item.QueuedAt = DateTime.Now;
            }

            // Succeeds only when the store reports at least one changed item.
            return await _kdaItemStore.AddOrUpdateItemAsync(item) > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<DownloadStatus?> GetStatus(string instrumentId, bool checkOffline = false)
        {
            var item = await _kdaItemStore.GetItemAsync(instrumentId);
            // With checkOffline, a score that is stored but not kept offline counts as unknown and
            // gives null.
            if (item == null || (checkOffline && !item.IsOfflineAvailable))
            {
                return null;
            }

            return (DownloadStatus)item.DownloadStatus;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> IsScoreDownloaded(string intrumentId)
        {
            // Does not ask for offline availability, and an unknown score gives null, which is not
            // Downloaded, so false.
            return await GetStatus(intrumentId) == DownloadStatus.Downloaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] Download(PageModel page, int? version, CancellationToken cancellationToken)
        {
            // The version only appears in the log; the download itself does not use it.
            _log.Info($"{nameof(Download)}: page {page.PageNumber} of version {version}");
            return DownloadAsync(page, cancellationToken).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Fetches the page from the score's source, retrying failed requests.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<byte[]> DownloadAsync(PageModel page, CancellationToken cancellationToken)
        {
            // The token cancels the waits between retries; the request lambda ignores it, so a
            // request already under way runs to its end.
            var content = await _apiCallPolicy.ExecuteAsync(token => _pagesource.GetPageContentAsync(_score.SourceType, _score.Item, page.PageId ?? page.Id), cancellationToken);
            // Null content gives null, which callers treat as a failed page.
            return content == null ? null : await content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// Completes once the bytes are written to the score's disk cache; throws when the write
        /// has not landed within 30 seconds (the cache reports failed writes only by never
        /// calling back).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task SaveToCacheAsync(string key, byte[] bytes)
        {
            var written = new TaskCompletionSource<bool>();
            // The callback is the only signal that the write landed; TrySetResult keeps a late
            // second call harmless.
            await ScoreCache.AddToSavingQueueIfNotExistsAsync(key, bytes, () => written.TrySetResult(true));
            // If 30 seconds pass first, the write may still land later, but the page has by then
            // been marked DownloadFailed.
            if (await Task.WhenAny(written.Task, Task.Delay(TimeSpan.FromSeconds(30))) != written.Task)
            {
                throw new IOException($"Page {key} was not written to the disk cache");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<string> ReadStringAsync(IScoreDiskCache cache, string key)
        {
            // A missing key gives null, which the version check parses as 0.
            var stream = await cache.TryGetStreamAsync(key);
            if (stream == null)
            {
                return null;
            }

            using (var reader = new StreamReader(stream))
            {
                return await reader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// Replaces the value stored under the key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task SaveStringAsync(IScoreDiskCache cache, string key, string value)
        {
            // The old value is removed first, so the add below is not made against a key that
            // already exists.
            await cache.RemoveAsync(key);
            await cache.AddToSavingQueueIfNotExistsAsync(key, System.Text.Encoding.UTF8.GetBytes(value));
        }
    }
}
