/*
 * Keeps the parts of the current edition for the navigator's parts tab, copied from the score
 * navigation service, and passes the service's autoplay changes on to the view. The parts are
 * copied again when the view appears and whenever the service reports that edition parts have
 * loaded. An empty copy turns on the skeleton state.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services.ScoreViewerNavigation;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PartsNavigatorTabViewModel : MvxViewModel, ISkeletonSupportable
    {
        /// <summary>
        /// Refilled as a whole from the service by ImportPartsFromService.
        /// </summary>
        private readonly MvxObservableCollection<IPartModel> _parts;
        private readonly IScoreNavigationService _scoreNavigationService;

        private bool _isSkeleton;

        public PartsNavigatorTabViewModel(IScoreNavigationService scoreNavigationService)
        {
            _parts = new MvxObservableCollection<IPartModel>();
            _scoreNavigationService = scoreNavigationService;
        }

        public IList<IPartModel> Parts => _parts;

        /// <summary>
        /// The parts the autoplay goes through, as loaded now; empty while none is.
        /// </summary>
        public ImmutableArray<IPartModel> Tracking => _parts.ToImmutableArray();

        public int CurrentPartIndex => _scoreNavigationService.CurrentPartIndex;

        public bool IsSkeleton
        {
            set => SetProperty(ref _isSkeleton, value);
        }

        /// <summary>
        /// The value is not stored; setting it only raises PropertyChanged for Autoplay.
        /// </summary>
        public bool Autoplay { set => RaisePropertyChanged(nameof(Autoplay)); }

        public override void ViewAppearing()
        {
            _scoreNavigationService.OnAutoplayChanged += ScoreNavigationService_OnAutoplayOptionChanged;
            _scoreNavigationService.EditionPartsLoaded += EditionParts_CollectionChanged;
            ImportPartsFromService();
        }

        public override void ViewDisappearing()
        {
            _scoreNavigationService.OnAutoplayChanged -= ScoreNavigationService_OnAutoplayOptionChanged;
            _scoreNavigationService.EditionPartsLoaded -= EditionParts_CollectionChanged;
        }

        private void ScoreNavigationService_OnAutoplayOptionChanged(object sender, bool isAutoplayEnabled)
        {
            Autoplay = isAutoplayEnabled;
        }

        /// <summary>
        /// Reimports whether or not the load succeeded; if a failed load leaves the service's list
        /// empty, the skeleton shows.
        /// </summary>
        private void EditionParts_CollectionChanged(object sender, bool isSuccessfullyLoaded)
        {
            ImportPartsFromService();
        }

        /// <summary>
        /// Example: five parts from the service give Count 5 and IsSkeleton false; no parts give
        /// IsSkeleton true.
        /// </summary>
        private void ImportPartsFromService()
        {
            _parts.ReplaceWith(_scoreNavigationService.EditionParts);

            IsSkeleton = _parts.Count == 0;
        }

        /// <summary>
        /// Lets the popup receive autoplay changes without going through ViewAppearing; pair each
        /// call with UnsubscribeFromAutoplayChanged.
        /// </summary>
        public void SubscribeOnAutoplayChanged()
        {
            _scoreNavigationService.OnAutoplayChanged += ScoreNavigationService_OnAutoplayOptionChanged;
        }

        public void UnsubscribeFromAutoplayChanged()
        {
            _scoreNavigationService.OnAutoplayChanged -= ScoreNavigationService_OnAutoplayOptionChanged;
        }
    }
}
