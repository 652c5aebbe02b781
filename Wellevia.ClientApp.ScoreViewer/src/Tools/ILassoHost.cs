using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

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

        /// <summary>
        /// Whether a lasso is drawn (and its selection held).
        /// </summary>
        bool IsInited { get; }

        /// <summary>
        /// A press: with no lasso it starts one at the point, else a drag of the selection.
        /// </summary>
        void Tap(SKPoint point);

        /// <summary>
        /// The lasso goes on to the point.
        /// </summary>
        void Draw(SKPoint point);

        /// <summary>
        /// The points of the lasso, which close into the area it selects.
        /// </summary>
        IReadOnlyList<SKPoint> FilledPoints { get; }

        /// <summary>
        /// How many elements the lasso selected.
        /// </summary>
        byte Selected { set; }

        int SelectedCount { get; }

        /// <summary>
        /// The rotation of the selection's drag so far, in degrees; 0 while it only moves.
        /// </summary>
        float Rotate { get; }

        /// <summary>
        /// Drops the lasso and its selection.
        /// </summary>
        void Deselect();

        /// <summary>
        /// The tooltip of the selection (its actions), and its place and size.
        /// </summary>
        View TooltipBase { get; }

        double TooltipX { get; set; }

        double TooltipY { get; set; }

        double TooltipWidth { get; }

        double TooltipHeight { get; }

        /// <summary>
        /// The selection's transformation: its horizontal scale, skew and translation.
        /// </summary>
        void Set(float scaleX, float skewX, float transX);
    }
}
