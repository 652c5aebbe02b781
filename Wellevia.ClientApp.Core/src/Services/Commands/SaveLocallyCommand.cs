/*
 * Declares the stores and services for saving a score to local storage; the parameterless
 * constructor sets none of them, so each field holds its default null once the object is
 * constructed.
 */
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    ///     Saves a score to local storage
    /// </summary>
    public class SaveLocallyCommand
    {
        private readonly IDataStore<KdaStoreItem> _kdaStore;
        private readonly IDialogService _dialogService;
        private readonly IScoreAccessLimitationService _scoreAccessLimitationService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IPhoneVerifier _phoneVerifier;
        /// <summary>
        /// Unlike the other fields this one is not readonly, so it may be assigned after
        /// construction; the readonly ones can be set only in a constructor or initializer.
        /// </summary>
        private IMvxMessenger _messenger;

        public SaveLocallyCommand()
        {
        }
    }
}
