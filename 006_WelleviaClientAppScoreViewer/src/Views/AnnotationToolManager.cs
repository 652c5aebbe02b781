namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The state of the annotation tools shared by the score page: whether annotations may be
    /// changed, and whether a selection is being made.
    /// </summary>
    public class AnnotationToolManager
    {
        public static AnnotationToolManager Singleton { get; } = new AnnotationToolManager();

        public bool ReadOnlyMode { get; set; }

        public bool SelectionInProgress { get; set; }

        /// <summary>
        /// After a page change the lasso is dropped, so the tool in use is the one the palette
        /// shows.
        /// </summary>
        public void ResetCurrentLassoToCorrectToolType()
        {
            SelectionInProgress = false;
            ToolManager.CurrentLassoHost?.ResetLasso();
        }
    }
}
