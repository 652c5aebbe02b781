using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Logging;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Discovery
{
    /// <summary>
    /// Fills a discovery view either blank or from the profile, and fills carousel strips with
    /// promo items. Profile waits can be cut short from outside through Reset.
    /// </summary>
    public class ContentLoader : IContentLoader
    {
        /// <summary>
        /// The profile, tutorial state and tutorial list loads get 90 seconds in all before the
        /// wait gives up. Past that, loading goes on without them.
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
        /// Allows one holder at a time (1 of 1). Reset takes it before it cancels the pending
        /// timeout.
        /// </summary>
        private readonly SemaphoreSlim _syncRoot;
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
            _log = LogProvider.GetLogFor(typeof(ContentLoader));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void UseBlank(IDiscoveryView discoveryView)
        {
            try
            {
                await discoveryView.Initialize(null, null, false, false);

                // Fake loading
                await Task.Delay(1000);

                // Profile loading and promo pages are only added when the view has no discovery
                // data. A view that already has a profile skips straight to the promo pages.
                if (discoveryView.Profile?.Discovery == null)
                {
                    if (discoveryView.Profile == null)
                    {
                        // The three loads run at the same time, and the combined task only
                        // finishes when all of them do.
                        var profileLoadTask = Task.WhenAll(discoveryView.LoadProfile(), discoveryView.LoadTutorialState(), _tutorialService.GetOrUpdateTutorials());
                        await WaitForLoadProfileTimeoutOrSuccess(profileLoadTask, ApplicationProfileRequestTimeoutSeconds);
                    }

                    // An empty promo list is passed here, so carousels are only topped up by the
                    // filling loop below.
                    AddPromoPages(discoveryView.Pages, new List<StripItemModel>());
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task WaitForLoadProfileTimeoutOrSuccess(Task loadProfileTask, int timeoutSeconds)
        {
            var cancellationOnTimeout = new CancellationTokenSource();
            // The source is stored so Reset can cancel the delay and end the wait early.
            _cancellationOnTimeout = cancellationOnTimeout;
            // The seconds are turned into milliseconds, so 90 becomes 90000.
            var cancellationTask = Task.Delay(timeoutSeconds * 1000, cancellationOnTimeout.Token);

            var winnerTask = await Task.WhenAny(loadProfileTask, cancellationTask);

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
                _cancellationOnTimeout?.Cancel();
            }
            finally
            {
                _syncRoot.Release();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPromoPages(MvxObservableCollection<IContentItemViewModel> target, IList<StripItemModel> promoPages)
        {
            var carouselPages = target.OfType<ContentItemViewModel>().Where(p => p.ContentStrip.IsCarousel);

            foreach (var cp in carouselPages)
            {
                // A new set is made for each carousel so strips never share item instances.
                var stripItems = _contentItemViewModelFactory.CreateStripItems(promoPages);

                // Fill the carousel with at least 2 strip items
                while (cp.ContentStrip.StripItems.Count + stripItems.Count < 2)
                {
                    var next = _contentItemViewModelFactory.CreateStripItems(promoPages).First();
                    next.PageIndex = 0;

                    stripItems.Insert(0, next);
                }

                // Track current slide to preserve position and delay updating slide count
                var currentSlide = cp.ContentStrip.CurrentSlide;
                int slideCount = cp.ContentStrip.SlideCount;

                // AddRange can change CurrentSlide and SlideCount, so both are put back right
                // after.
                cp.ContentStrip.StripItems.AddRange(stripItems);

                cp.ContentStrip.CurrentSlide = currentSlide;
                cp.ContentStrip.SlideCount = slideCount;
            }
        }
    }
}
