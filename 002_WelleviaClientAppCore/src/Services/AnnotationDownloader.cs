using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public class AnnotationDownloader
    {
        private readonly IDialogService _dialogService;
        
        private readonly IAnnotationService _annotationService;
        
        private readonly IPlatformInvoke<IInstrumentAnnotationApi> _instrumentAnnotationPlatform;

        /// <summary>
        /// Not readonly, unlike the injected services, so it can be replaced on each download.
        /// </summary>
        private Wellevia.Platform.Contracts.Profiles.AnnotationShareInfoModel _shareInfoModel;
        
        /// <summary>
        /// Mutable for the same reason as the share info above.
        /// </summary>
        private string _shareId;
        
        private readonly IMvxLog _log;

        /// <summary>
        /// Takes its dependencies through the constructor; the log field is not among them.
        /// </summary>
        public AnnotationDownloader(
            IDialogService dialogService,
            IAnnotationService annotationService,
            IPlatformInvoke<IInstrumentAnnotationApi> instrumentAnnotationPlatform)
        {
        }
    }
}
