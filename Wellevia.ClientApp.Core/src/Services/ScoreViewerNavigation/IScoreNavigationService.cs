using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services.ScoreViewerNavigation
{
    /// <summary>
    /// Parts of the open score's edition and the user's playlists, as the score viewer's navigator
    /// shows them; choosing a part opens it in the score page.
    /// </summary>
    public interface IScoreNavigationService
    {
        event EventHandler<ScoreOpenInfoModel> ScorePageOpening;
        event EventHandler<string> PlaylistSelected;
        event EventHandler<bool> EditionPartsLoaded;
        event EventHandler<bool> PlaylistsLoaded;
        event EventHandler<bool> PlaylistPartsLoaded;
        event EventHandler<bool> OnAutoplayChanged;
        event EventHandler<bool> IsLoadingTaskCompletedPropertyChanged;
        event EventHandler<bool> NavigatingToPricing;

        bool IsLoadingTaskCompleted { get; }
        /// <summary>
        /// Whether the parts of the open playlist play one after another.
        /// </summary>
        bool IsAutoplayPlaylistParts { set; }
        int CurrentPartIndex { get; }
        IList<IPartModel> EditionParts { get; }
        IList<IPartModel> PlaylistParts { get; }
        IList<PlaylistInfoViewModel> Playlists { get; }

        void SetCurrentKdaStoreItem(IScorePage scorePage, KdaStoreItem kdaStoreItem);
        void StartPartsLoaderTask();
        Task NavigationTabChanged(NavigatorTabType tab);
        void NavigationRequested();
    }
}
