using Wellevia.ClientApp.ScoreViewer.Views;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The mode of the score page (showing a score or the imported scores) and how annotations are
    /// drawn in it.
    /// </summary>
    public class ScorePageModeManager
    {
        public ScorePageModeType ScorePageMode { get; private set; } = ScorePageModeType.ScoreMode;

        public AnnotationMode AnnotationMode { get; private set; } = AnnotationMode.Default;

        public void SetScorePageMode(ScorePageModeType scorePageMode)
        {
            ScorePageMode = scorePageMode;
        }

        public void SetAnnotationMode(AnnotationMode annotationMode)
        {
            AnnotationMode = annotationMode;
        }
    }
}
