/*
 * Opens the print window for the edition that an instrument link belongs to. The constructor keeps
 * the navigation, profile, print-demand, print-payment and dialog services and a logger named for
 * this type, while Execute uses only the navigation service. It copies the edition's id, title,
 * artist, cover and printable flag into a print link and hands that to NavigateToLink.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class EditionPrintCommand
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPrintDemandService _printDemandService;
        private readonly IPrintPaymentService _printPaymentService;
        private readonly IDialogService _dialogService;
        private IMvxLog _log;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditionPrintCommand(IMvxNavigationService navigationService, IUserProfileManager userProfileManager,
            IPrintDemandService printDemandService, IPrintPaymentService printPaymentService, IDialogService dialogService,
            IMvxLogProvider logProvider)
        {
            _navigationService = navigationService;
            _userProfileManager = userProfileManager;
            _printDemandService = printDemandService;
            _printPaymentService = printPaymentService;
            _dialogService = dialogService;

            _log = logProvider.GetLogFor<EditionPrintCommand>();
        }

        /// <summary>
        /// Opens the print window at the edition of the linked part, as the work page's print
        /// button does: it lists the edition's parts and prints them all.
        /// </summary>
        public Task Execute(LinkModel link)
        {
            // A null link, a link that is not an InstrumentLinkModel, or one with no edition all
            // give null here.
            var edition = (link as InstrumentLinkModel)?.Edition;
            // With no edition, null is passed on and NavigateToLink decides what happens. The
            // link's ResourceRef becomes the instrument version, and each fallback takes the first
            // value that is not null: ArtistName before Artist.Name, and CoverImage before Cover;
            // for example, a null CoverImage with a Cover set uses Cover's Url.
            return _navigationService.NavigateToLink(edition == null ? null : new PrintNavLink
            {
                EditionId = edition.Id,
                InstrumentVersionId = link.ResourceRef,
                Title = edition.Title,
                Artist = edition.ArtistName ?? edition.Artist?.Name,
                Cover = (edition.CoverImage ?? edition.Cover)?.Url,
                IsEditionPrintable = edition.IsPrintable,
                Option = PrintWindowOption.Edition
            });
        }
    }
}
