/*
 * Turns a generic link into print navigation. Execute casts the link to InstrumentLinkModel and
 * passes its PrintLink to the NavigateToLink extension on the MvvmCross navigation service. It
 * returns that call's task so callers can await it. The constructor checks and stores three
 * services, and Execute reads only the navigation one.
 */
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Extensions;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class InstrumentPrintCommand
    {
        private readonly IMvxLog _log;
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPrintNavigationService _printNavigationService;

        /// <summary>
        /// Each dependency is checked before any field is set, so a null argument throws
        /// ArgumentNullException naming it and no instance is built.
        /// </summary>
        public InstrumentPrintCommand(
            IMvxNavigationService mvxNavigationService,
            IUserProfileManager userProfileManager,
            IPrintNavigationService printNavigationService)
        {
            if (mvxNavigationService == null)
                throw new ArgumentNullException(nameof(mvxNavigationService));

            if (userProfileManager == null)
                throw new ArgumentNullException(nameof(userProfileManager));

            if (printNavigationService == null)
                throw new ArgumentNullException(nameof(printNavigationService));

            _mvxNavigationService = mvxNavigationService;
            _userProfileManager = userProfileManager;
            _printNavigationService = printNavigationService;
        }

        /// <summary>
        /// Opens the print window at the linked part, as the part's own print button does; a link
        /// that is not a part's opens nothing.
        /// </summary>
        public Task Execute(LinkModel link)
        {
            // For a null link or any other link type, the `as` cast yields null and `?.` keeps
            // that null, so NavigateToLink receives null instead of this line throwing.
            return _mvxNavigationService.NavigateToLink((link as InstrumentLinkModel)?.PrintLink);
        }
    }
}
