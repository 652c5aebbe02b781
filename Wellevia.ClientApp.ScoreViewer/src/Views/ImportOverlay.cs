using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The overlay that imports the annotations of the instrument (from other devices or shares)
    /// into the open score: when the server has some waiting and the user confirms the import,
    /// they are imported and the page shows them.
    /// </summary>
    public class ImportOverlay : ContentView
    {
        public ImportOverlay(Page page, string instrumentId, object temporaryAnnotationCache)
        {
            InstrumentId = instrumentId;
            Page = page;
            Import = ImportAsync((page as Rendering.IScoreContext)?.Score?.SourceType ?? ScoreSourceType.Publisher);
        }

        public string InstrumentId { get; }

        public Page Page { get; }

        /// <summary>
        /// Ends once the import is done (true) or was not made (false).
        /// </summary>
        public Task<bool> Import { get; }

        private async Task<bool> ImportAsync(ScoreSourceType source)
        {
            if (!Mvx.IoCProvider.TryResolve(out IAnnotationImportService importService)
                || !await importService.CheckPendingAnnotationsForDocument(source, InstrumentId))
                return false;
            var confirmed = await Mvx.IoCProvider.Resolve<IDialogService>().ShowAsync(AppResource.ImportAnnotations_PopupMessage, AppResource.ImportAnnotations_PopupTitle,
                AppResource.ImportAnnotations_ConfirmButtonText, AppResource.ImportAnnotations_CancelButtonText);
            if (confirmed != true)
                return false;
            await importService.ImportAnnotationsForDocument(source, InstrumentId);
            if (Page is ScorePage scorePage)
                await scorePage.ReloadAnnotationsAsync();
            return true;
        }
    }
}
