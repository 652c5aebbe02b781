/*
 * Fills the discovery view with content strips and carousel promo pages from the content provider.
 * The factory turns models into view models, and the view's collections are changed on the main
 * thread. Load waits for strips and promo together, but only up to the profile timeout, and leaves
 * the view as it was if either is still running. UseBlank clears the view and, while no profile is
 * loaded, waits for strips and Discover tutorials before setting an empty carousel. Each wait
 * stores its timeout source in a shared field so Reset can cancel it early; errors are logged, not
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Discovery
{
    public class ContentLoader : IContentLoader
    {
        /// <summary>
        /// Both Load and UseBlank pass this, so a wait lasts at most 90 × 1000 = 90000 ms.
        /// </summary>
        public const int ApplicationProfileRequestTimeoutSeconds = 90;
        private const int TutorialTimeoutSeconds = 30;
        private readonly ITutorialService _tutorialService;
        private readonly IContentProvider _contentProvider;
        private readonly IMvxNavigationService _navigationService;
        private readonly IContentViewModelFactory _contentItemViewModelFactory;
        private readonly IMvxMainThreadAsyncDispatcher _mainThreadDispatcher;
        private readonly IMvxLog _log;
        /// <summary>
        /// One-slot semaphore taken only by Reset, so overlapping Reset calls run one after the
        /// other; the waits do not take it.
        /// </summary>
        private readonly SemaphoreSlim _syncRoot;
        /// <summary>
        /// Timeout source of the most recent wait; each new wait replaces it, so Reset reaches only
        /// the latest one.
        /// </summary>
        private CancellationTokenSource _cancellationOnTimeout;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContentLoader(IContentProvider contentProvider, IMvxNavigationService navigationService,
            IContentViewModelFactory contentItemViewModelFactory, IMvxMainThreadAsyncDispatcher mainThreadDispatcher, ITutorialService tutorialService)
        {
            _contentProvider = contentProvider;
            _navigationService = navigationService;
            _contentItemViewModelFactory = contentItemViewModelFactory;
            _mainThreadDispatcher = mainThreadDispatcher;
            _tutorialService = tutorialService;
            _syncRoot = new SemaphoreSlim(1, 1);
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(typeof(ContentLoader));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void UseBlank(IDiscoveryView discoveryView)
        {
            try
            {
                // Blank: no strips and no carousel pages until the profile is loaded.
                await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    discoveryView.ContentStrips.Clear();
                    discoveryView.CarouselPages.Clear();
                });

                // Fake loading
                await Task.Delay(1000);

                // Profile loading and promo pages are only added when no profile is loaded yet.
                if (_contentProvider.IsApplicationProfileLoaded == false)
                {
                    // The two loads run at the same time, and the combined task only
                    // finishes when both do.
                    var profileLoadTask = Task.WhenAll(_contentProvider.GetContentStrips(CancellationToken.None), _tutorialService.GetTutorialsByAreaAsync(TutorialArea.Discover));
                    // The results of both loads are not read here, so this wait only delays the
                    // empty carousel, by up to 90 seconds.
                    await WaitForLoadProfileTimeoutOrSuccess(profileLoadTask, ApplicationProfileRequestTimeoutSeconds);

                    // An empty promo list is passed here, so the carousel stays empty.
                    await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() => AddPromoPages(discoveryView.CarouselPages, new List<StripItemModel>()));
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Loads the profile's strips and promo pages and puts them in the view; the wait gives
        /// up after the profile timeout, and Reset ends it early.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Load(IDiscoveryView discoveryView)
        {
            try
            {
                // Both requests start before either is awaited, so they run at the same time.
                var stripsTask = _contentProvider.GetContentStrips(CancellationToken.None);
                var promoTask = _contentProvider.GetPromo(CancellationToken.None);
                // Returns on timeout or Reset without throwing, so the two tasks' states are
                // checked next.
                await WaitForLoadProfileTimeoutOrSuccess(Task.WhenAll(stripsTask, promoTask), ApplicationProfileRequestTimeoutSeconds);
                // A task still running means the delay finished first, either by timeout or by
                // Reset cancelling it.
                if (stripsTask.IsCompleted == false || promoTask.IsCompleted == false)
                {
                    _log.Warn("The application profile did not load in {0} seconds", ApplicationProfileRequestTimeoutSeconds);
                    return;
                }

                // A faulted load counts as completed above, so awaiting it here rethrows and the
                // catch below logs it.
                var contentStrips = await stripsTask;
                var promoPages = await promoTask;
                // View models are built before the switch to the main thread, so only the
                // collection updates run there.
                var stripViewModels = contentStrips.Select(strip => (IContentStripViewModel)_contentItemViewModelFactory.Create(strip, _navigationService)).ToList();

                await _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    discoveryView.ContentStrips.ReplaceWith(stripViewModels);
                    AddPromoPages(discoveryView.CarouselPages, promoPages);
                });
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task WaitForLoadProfileTimeoutOrSuccess(Task loadProfileTask, int timeoutSeconds)
        {
            // A new source for each wait, stored where Reset can find it.
            var cancellationOnTimeout = new CancellationTokenSource();
            _cancellationOnTimeout = cancellationOnTimeout;
            // Cancelling the token ends this delay as cancelled; WhenAny still returns it without
            // throwing.
            var cancellationTask = Task.Delay(timeoutSeconds * 1000, cancellationOnTimeout.Token);

            // WhenAny returns whichever task ends first, whether it succeeded, faulted or was
            // cancelled.
            var winnerTask = await Task.WhenAny(loadProfileTask, cancellationTask);

            // If the delay wins, the load keeps running, since nothing here cancels it; callers
            // check its state instead.
            if (winnerTask == loadProfileTask)
            {
                // here stopping the Delay
                cancellationOnTimeout.Cancel();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void Reset()
        {
            try
            {
                await _syncRoot.WaitAsync();
                // A null source, before any wait has begun, is skipped.
                _cancellationOnTimeout?.Cancel();
            }
            finally
            {
                _syncRoot.Release();
            }
        }

        /// <summary>
        /// The promo pages make up the carousel; each page is one item of the carousel strip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPromoPages(MvxObservableCollection<IContentItemViewModel> target, IList<StripItemModel> promoPages)
        {
            // A null promo list becomes an empty one, so the carousel is cleared; for example,
            // three promos with one null give two carousel items.
            var carousel = new ContentStripModel { Items = promoPages?.ToList() ?? new List<StripItemModel>() };

            // A new set is made for each call so views never share item instances.
            var stripItems = carousel.Items
                .Where(p => p != null)
                .Select(p => (IContentItemViewModel)_contentItemViewModelFactory.Create(p, carousel, _navigationService))
                .ToList();

            // ReplaceWith swaps the whole contents of the target for the new items.
            target.ReplaceWith(stripItems);
        }
    }
}
