using System.Threading.Tasks;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class CommandService : ICommandService
    {
        private readonly IMvxNavigationService _navigationService;

        public CommandService(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Play opens the linked score in the score viewer; the result is an error when the viewer
        /// could not be shown.
        /// </summary>
        public async Task<TResult> ExecuteAsync<TResult>(CommandTitle title, LinkModel link, params object[] args) where TResult : CommandResult, new()
        {
            switch (title)
            {
                case CommandTitle.Play:
                    var shown = link != null && await _navigationService.Navigate<FormsScoreViewerViewModel, NavLink>(new NavLink(link.ResourceRef, link.LinkType));
                    return new TResult { IsError = !shown };
                default:
                    return new TResult { IsError = true };
            }
        }
    }
}
