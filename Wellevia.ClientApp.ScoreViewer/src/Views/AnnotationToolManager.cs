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
        /// After a touch or a page change a lasso left from another tool is dropped, so the tool in
        /// use is the one the palette shows; the palette's own lasso keeps its selection.
        /// </summary>
        public void ResetCurrentLassoToCorrectToolType()
        {
            if (Rendering.AnnotationCanvas.Current?.CurrentTool is Tools.LassoTool)
                return;
            SelectionInProgress = false;
            ToolManager.CurrentLassoHost?.ResetLasso();
        }
    }
}
