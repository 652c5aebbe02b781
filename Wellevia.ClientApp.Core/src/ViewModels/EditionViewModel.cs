/*
 * Edition page view model that reuses WorktitleViewModel whole: its constructor passes each of its
 * eight services unchanged to the base, and the only member it changes is PartsSource, set to
 * Edition.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class EditionViewModel : WorktitleViewModel
    {
        /// <summary>
        /// The parameters match the base constructor's in type and order and are forwarded as
        /// given; none is kept in this class.
        /// </summary>
        public EditionViewModel(MvvmCross.Navigation.IMvxNavigationService navigationService,
            ApiClient.IPlatformInvoke<ApiClient.IEditionApi> editionPlatform,
            ApiClient.IPlatformInvoke<ApiClient.IPublisherApi> publisherPlatform,
            Services.Printing.IPrintPaymentService printPaymentService,
            IContentViewModelFactory contentViewModelFactory,
            Services.Library.ILibraryService libraryService,
            Services.Library.IPartsProvider partsProvider,
            Services.IDialogService dialogService)
            : base(navigationService, editionPlatform, publisherPlatform, printPaymentService, contentViewModelFactory, libraryService, partsProvider, dialogService)
        {
        }

        /// <summary>
        /// Overriding only this value is what sets an edition page apart from its base.
        /// </summary>
        protected override PartsSource PartsSource => PartsSource.Edition;
    }
}
