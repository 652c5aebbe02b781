namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    /// <summary>
    /// Abstraction for UI components that host Lasso tool tooltip e.g. ScoreView.
    /// </summary>
    public interface ILassoHost
    {
        /// <summary>
        /// The host is responsible for showing and hiding the tooltip when this flag changes.
        /// </summary>
        bool IsLassoTooltipVisible { get; set; }

        /// <summary>
        /// Translate the lasso tooltip in the same way you translate your scrollview.
        /// </summary>
        void TranslateLassoTooltip(float x, float y);

        /// <summary>
        /// Call BACKGROUND thread only!! It can be called to speed up or just precisely reflect the state after lasso action is done.
        /// </summary>
        void HighlightTooltip();


        /// <summary>
        /// Undoes HighlightTooltip.
        /// </summary>
        void ResetTooltipHighlight();
    }
}
