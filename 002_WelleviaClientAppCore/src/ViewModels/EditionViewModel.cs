using MvvmCross.Commands;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services.AppActions;
using Wellevia.ClientApp.Core.Services.AppInfo;
using Wellevia.ClientApp.Core.Services.AzureServices.DeepLinkRegistration;
using Wellevia.ClientApp.Core.Services.AzureServices.DeepLinkRegistration.Dto;
using Wellevia.ClientApp.Core.Services.ContentDownload;
using Wellevia.ClientApp.Core.Services.Downloads;
using Wellevia.ClientApp.Core.Services.InstallationAttribution;
using Wellevia.ClientApp.Core.Services.Playback;
using Wellevia.ClientApp.Core.Services.Profile;
using Wellevia.ClientApp.Core.Services.Referrers;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Signing;
using Wellevia.ClientApp.Core.Services.SingleSessionSignalR;
using Wellevia.ClientApp.Core.Services.Versions;
using Wellevia.ClientApp.Core.StateMachine;
using Wellevia.ClientApp.Core.ViewModels.Parts;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.Platform.Contracts.Common;
using Wellevia.Platform.Contracts.ContentDownload;
using Wellevia.Platform.Contracts.Devices;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.SingleSessionSignalR;
using Wellevia.Platform.Contracts.Versions;
using Wellevia.Shared;
using Wellevia.Shared.Constants;
using Wellevia.Shared.Enums;
using Wellevia.Shared.FormsViewModels.IntermediateActivityResults;
using Wellevia.Shared.Messenger.Messengers;
using Wellevia.Shared.Messenger.Models;
using Wellevia.Shared.Messenger.ModifyAction;
using Wellevia.Shared.Requests.Music;
using Wellevia.Shared.Requests.WorkPackage;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Edition page; it reuses the work title page and only changes where the parts list is loaded
    /// from.
    /// </summary>
    public class EditionViewModel : WorktitleViewModel
    {
        /// <summary>
        /// Tells the base page to load parts for an edition rather than a work title.
        /// </summary>
        protected override PartsSource PartsSource => PartsSource.Edition;
    }
}
