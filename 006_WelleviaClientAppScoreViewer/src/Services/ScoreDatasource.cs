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
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Events;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Repositories;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Wellevia.DynamicSymbols.SkiaSharp.Extensions;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Models;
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
        public const int LoadAheadNumber = 4;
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
        private const int _maxWorkerThreads = 3;
        
        private string _instrumentVersionId;
        
        private KdaSettings _settings;
        
        private SimplePriorityQueue<PageModel> _downloadQueue;
        private int _priorityParam;
        private int refCount;

        private IList<PageModel> _pages;
        private ISet<PageModel> _failedPages;
        private IDictionary<string, PageModel> _data;
        
        private ScoreModel _score;
        
        private bool _isDownloading;
        private bool _isGeneratingThumbnails;

        private IAsyncPolicy _apiCallPolicy;
        private CancellationTokenSource _cancellationSource;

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
            _screenInfo = ViewModelLocator.Resolve<IScreenInfo>();
            _scoreDiskCacheFactory = scoreDiskCacheFactory;
            _cacheKeyGenerator = cacheKeyGenerator;
            _downloadReporting = downloadReporting;
            _kdaViewMode = kdaViewMode;
            _kdaItemStore = kdaStoreItem;
            _pageListSerializer = pageListSerializer;
            _errorReporter = errorReporter;
            _messenger = messenger;
            _kdaProcessor = kdaProcessor;
            
            // The counter starts at the negated current page index and drops by one on every
            // rescheduling, so each new batch of current-page entries gets a larger priority value
            // than the last.
            _priorityParam = -_pagesource.CurrentPage.PageIndex;
            _downloadQueue = new SimplePriorityQueue<PageModel>();
            
            _downloadReporting.DownloadFinished += DownloadReporting_DownloadFinished;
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
            // Raises Released when the count returns to zero, passing the instrument version id.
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
            if (_settings == null || _score == null)
            {
                return;
            }

            // Once every page is ready, the version stored in the disk cache is brought in line
            // with the published version.
            if (_pages.All(p => p.ProcessState == PageProcessStates.ReadyToRender))
            {
                CheckAndUpdateVersionNumber();
            }
            
            // The current page is taken regardless of its state; workers skip it unless it is
            // NotReady or DownloadFailed.
            PageModel[] highPriorityPages = _pages.Where(p => p.Page == _pagesource.CurrentPage.Page).ToArray();
            // Look-ahead covers the current index up to LoadAheadNumber past it, e.g. index 3
            // gives 3 to 7, and only pages still NotReady or cancelled by an earlier token.
            PageModel[] lowPriorityPages = _pages.Where(p => p.PageIndex >= _pagesource.CurrentPage.PageIndex &&
                                                   p.PageIndex <= _pagesource.CurrentPage.PageIndex + LoadAheadNumber &&
                                                   p.Page != _pagesource.CurrentPage.Page && (p.ProcessState == PageProcessStates.NotReady ||
                                                                               p.ProcessState == PageProcessStates.Cancel)).ToArray();
            
            // With nothing to queue, a worker run may still be started for the pages just after
            // the thumbnail page; the flag stops this from nesting and is cleared in the finally
            // block before returning.
            if (0 == highPriorityPages.Length + lowPriorityPages.Length)
            {
                if (_isGeneratingThumbnails == false)
                {
                    _isGeneratingThumbnails = true;
                    try
                    {
                        // Matches indices strictly between the thumbnail index and the thumbnail
                        // index plus LoadAheadNumber, e.g. 2 gives 3 to 5.
                        var thumbnail = _pages.Where(p => p.PageIndex < _score.ThumbnailPageIndex + LoadAheadNumber && p.PageIndex > _score.ThumbnailPageIndex).FirstOrDefault();

                        if (thumbnail != null)
                        {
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
                // The queue is rebuilt from scratch each time so only pages around the page now in
                // view are pending; pages dropped from it keep their current state and can be
                // picked up by a later call.
                _downloadQueue.Clear();
                _priorityParam--;
                for (int i = 0; i < highPriorityPages.Length; i++)
                {
                    // Current-page entries get -(_priorityParam + 10000); with _priorityParam at
                    // -5 that is 9995, while look-ahead pages use their position 0, 1, 2... so a
                    // lower value is dequeued first.
                    _downloadQueue.Enqueue(highPriorityPages[i], -(_priorityParam + 10000));
                }

                for (int i = 0; i < lowPriorityPages.Length; i++)
                {
                    _downloadQueue.Enqueue(lowPriorityPages[i], i);
                }
                
                var downloadtask = Task.Factory.StartNew(() => DownloadAndProcess(_score, _cancellationSource.Token), _cancellationSource.Token);
                
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartDownload(ScoreModel score, KdaSettings settings)
        {
            _score = score;
            _settings = settings;

            // The source is replaced again below before the first run starts, so only the second
            // one's token reaches the workers.
            _cancellationSource = new CancellationTokenSource();
            if (string.IsNullOrWhiteSpace(_score.Publisher) == false && string.IsNullOrWhiteSpace(_score.InstrumentId) == false)
            {
                // The id is only set when both publisher and instrument id are present; otherwise
                // it keeps its earlier value, which may be null.
                _instrumentVersionId = $"{ _score.Publisher }_{ _score.InstrumentId }_{ _score.Version }";                
            }

            _pages =  _pagesource.CurrentInstrument.Select(pageSource => new PageModel()
                    {
                        PageIndex = pageSource.Key,
                        Page = pageSource.Key,
                        ProcessState = PageProcessStates.NotReady,
                        PdfImageUrl = pageSource.Value.ImageUrl,
                    })
                    .OrderBy(pm => pm.PageIndex)
                    .Where(xp => xp.PageIndex >= 0)
                    .ToList();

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
            if (_downloadQueue.Count == 0)
            {
                return;
            }

            // A cancelled run marks every page Cancel so the next scheduling pass picks them up
            // again as look-ahead pages.
            if (state.CancellationToken.IsCancellationRequested)
            {
                foreach (var page in _pages)
                {
                    page.ProcessState = PageProcessStates.Cancel;
                }
                return;
            }
            
            _isDownloading = true;

            // Raises the pool minimum so the three workers and the tasks they block on start
            // without waiting for pool growth.
            ThreadPool.SetMinThreads(6, 6);

            // Each worker drains the same queue until it is empty or the token is cancelled.
            for (var i = 0; i < _maxWorkerThreads; i++)
            {
                ThreadPool.QueueUserWorkItem(DownloadWorker, state);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadWorker(object state)
        {
            if (state is DownloadState downloadState)
            {
                if (downloadState.CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                
                Func<PageModel> dequeueAction = () =>
                {
                    if (downloadState.CancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                
                    if (_downloadQueue.Count > 0)
                    {
                        return _downloadQueue.Dequeue();
                    }
                
                    return null;
                };
                
                // The loop ends on the first null, which covers both an empty queue and a
                // cancelled token.
                for (var page = dequeueAction(); page != null && !downloadState.CancellationToken.IsCancellationRequested; page = dequeueAction())
                {
                    try
                    {
                        // Pages already downloading, prerendering, ready or cancelled are dequeued
                        // and skipped without work.
                        if (page.ProcessState == PageProcessStates.NotReady || page.ProcessState == PageProcessStates.DownloadFailed)
                        {
                            downloadState.CancellationToken.ThrowIfCancellationRequested();
                            
                            page.ProcessState = PageProcessStates.Downloading;
                            // The thumbnail page is fetched at the published version; every other
                            // page at the score's own version.
                            var scoreVersion = page.Page == _score.ThumbnailPageIndex ?  _score.PublishedVersion : _score.Version;
                            var pageCacheKey = _cacheKeyGenerator.CreatePageCacheKey(_score, page.Page);
                            if (_scoreDiskCacheFactory.ScoreCache.PageCache != null)
                            {
                                var scoreCache = _scoreDiskCacheFactory.ScoreCache;
                                var pageCache = _scoreDiskCacheFactory.ScoreCache.PageCache;
                                var item = pageCache.GetItem(pageCacheKey).GetAwaiter().GetResult();

                                // A page found in the page cache with its file on disk is copied
                                // into the instrument cache instead of being downloaded and
                                // prerendered again.
                                if (item.IsAvailable() && State.FileExists(item.FileName))
                                {
                                    CopyPageToScoreCache(item, scoreCache.Instrument, page, downloadState.ScoreModel.KdaPageType);
                                    page.ProcessState = PageProcessStates.ReadyToRender;
                                    continue;
                                }
                            }

                            var bytes = Download(page, scoreVersion, downloadState.CancellationToken);

                            downloadState.CancellationToken.ThrowIfCancellationRequested();
                            
                            // An empty or missing response marks the page failed so a later pass
                            // can retry it.
                            if (bytes == null || bytes.Length == 0)
                            {
                                page.ProcessState = PageProcessStates.DownloadFailed;
                                continue;
                            }

                            page.ProcessState = PageProcessStates.Prerendering;
                            var renderer = new KdaRenderer();

                            var createRenderTask = Task.Run(() => renderer.CreateAsync(downloadState.ScoreModel.KdaPageType, new MemoryStream(bytes)), downloadState.CancellationToken);
                            // Waiting with the token throws OperationCanceledException on
                            // cancellation, which ends this worker through the catch below.
                            createRenderTask.Wait(downloadState.CancellationToken);

                            downloadState.CancellationToken.ThrowIfCancellationRequested();
                            
                            if (!createRenderTask.Result)
                            {
                                page.ProcessState = PageProcessStates.DownloadFailed;
                                continue;
                            }

                            // Prerendering uses the screen size for the current orientation, so
                            // cached images match that orientation.
                            var getPreRenderedBytesTask = Task.Run(() => renderer.GetPreRenderedBytesAsync(_screenInfo.GetScreenWidthByOrientation(), _screenInfo.GetScreenHeightByOrientation()),  downloadState.CancellationToken);
                            getPreRenderedBytesTask.Wait(downloadState.CancellationToken);

                            downloadState.CancellationToken.ThrowIfCancellationRequested();
                            
                            var prerenderTask = Task.Run(async () =>
                            {
                                downloadState.CancellationToken.ThrowIfCancellationRequested();
                                // The prerendered image and the raw download are saved together;
                                // the page only becomes ReadyToRender once both have completed.
                                await Task.WhenAll(_scoreDiskCacheFactory.ScoreCache.Instrument.Save(page.Page, getPreRenderedBytesTask.Result), _scoreDiskCacheFactory.ScoreCache.PageCache.Save(pageCacheKey, bytes));
                                
                                downloadState.CancellationToken.ThrowIfCancellationRequested();
                                page.ProcessState = PageProcessStates.ReadyToRender;
                            }, downloadState.CancellationToken);

                            prerenderTask.Wait(downloadState.CancellationToken);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    catch (Exception e)
                    {
                        _log.ErrorException("Failed to process page", e);

                        // A page that already reached ReadyToRender keeps that state even if a
                        // later step threw.
                        if (page.ProcessState != PageProcessStates.ReadyToRender)
                        {
                            page.ProcessState = PageProcessStates.DownloadFailed;
                        }
                        
                        _errorReporter.ReportException($"Failed to process page. {page.Page}, multiple attempts. タイムアウト:"  + e.ToString() + " - Source:" + e.Source + " - StackTrace:" + e.StackTrace + " - Message:" + e.Message);
                    }
                }

                // Each worker clears the flag when it finishes, so it reads false as soon as the
                // first of them is done.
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
            CheckAndUpdateVersionNumber();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAndUpdateVersionNumber()
        {
            using (_scoreDiskCacheFactory.ScoreCache.Instrument)
            {
                _score.VisibleVersion = _score.PublishedVersion;

                var random = new Random();
                // A delay of 10 to 90 ms, in steps of ten, before reading the stored version.
                var waitTime = random.Next(1, 10) * 10;
                var task = Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(waitTime);
                    var exists = await _scoreDiskCacheFactory.ScoreCache.State.ExistsAsync(State.VersionNumberKey);
                    if (exists)
                    {
                        var versionNumberString = await _scoreDiskCacheFactory.ScoreCache.State.Retrieve(State.VersionNumberKey);
                        // A value that does not parse becomes 0 and so is overwritten unless the
                        // visible version is also 0.
                        int.TryParse(versionNumberString, out var versionNumber);
                        
                        if (versionNumber != _score.VisibleVersion)
                        {
                            _log.Info($"{nameof(CheckAndUpdateVersionNumber)}: Visible version: {_score.VisibleVersion} Local version: {_score.Version} Current cache version: {versionNumber}");
                            await _scoreDiskCacheFactory.ScoreCache.State.Save(State.VersionNumberKey, _score.VisibleVersion
                                                                                                           .ToString());
                        }
                    }
                });

            }
        }
    }
}
