using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Opens the whole of a content strip (every <see cref="NavLinkType"/> names that screen),
    /// with the parameters its function builds at the moment the command runs.
    /// </summary>
    public class MvxNavigatingCommand : MvxAsyncCommand
    {
        public MvxNavigatingCommand(IMvxNavigationService navigationService,
            Func<Dictionary<string, object>> parameters, string command)
            : base(() => Navigate(navigationService, parameters()))
        {
            Command = command;
        }

        /// <summary>
        /// The target, as <see cref="NavigateCommand.Format"/> names it.
        /// </summary>
        public string Command { get; }

        private static Task Navigate(IMvxNavigationService navigationService, Dictionary<string, object> parameters)
        {
            var sourceType = parameters["_navLinkType"] as string;
            var link = new ContentStripNavLink(parameters["contentStripId"], LinkType.Unknown)
            {
                Area = (DiscoverArea) Enum.Parse(typeof(DiscoverArea), (string) parameters["area"]),
                SourceType = string.IsNullOrEmpty(sourceType)
                    ? (ContentStripSourceType?) null
                    : (ContentStripSourceType) Enum.Parse(typeof(ContentStripSourceType), sourceType)
            };

            return navigationService.Navigate<ContentStripAllViewModel, NavLink>(link);
        }
    }
}
