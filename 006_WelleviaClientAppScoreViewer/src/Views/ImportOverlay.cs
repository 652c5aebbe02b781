using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The overlay that imports the annotations of the instrument (from other devices or shares)
    /// into the open score; it starts the import when it is made.
    /// </summary>
    public class ImportOverlay : ContentView
    {
        public ImportOverlay(Page page, string instrumentId, object temporaryAnnotationCache)
        {
            InstrumentId = instrumentId;
            Page = page;
            var source = (page as Rendering.IScoreContext)?.Score?.SourceType ?? Shared.Enums.ScoreSourceType.Publisher;
            if (Mvx.IoCProvider.TryResolve(out IAnnotationImportService importService))
                Import = importService.ImportAnnotationsForDocument(source, instrumentId);
        }

        public string InstrumentId { get; }

        public Page Page { get; }

        public System.Threading.Tasks.Task Import { get; }
    }
}
