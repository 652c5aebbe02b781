using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using SkiaSharp;
using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    /// <summary>
    /// Abstracts base UI data so that ScoreContext can be used in embedded viewer context
    /// </summary>
    public interface IScoreContext : IScorePageData {
        /// <summary>
        /// Identifies the open score resource.
        /// </summary>
        string ResourceId { get; }
        /// <summary>
        /// Raised when LayoutSize or layout mode changes; cached page geometry should be
        /// recomputed.
        /// </summary>
        event EventHandler LayoutChanged;
        Size LayoutSize { get; }
        double GetMaxTextWidth(int pageNumber);
        double TopNavBarHeight { get; }
        PageModel GetPageMetaData(int pageNumber);
        /// <summary>
        /// Multiplier applied to annotation sizes so strokes keep proportion across layouts.
        /// </summary>
        float GetAnnotationSizeModifierForCurrentLayout();
        SKPaint GetCurrentPaint();
        /// <summary>
        /// May be null when no preset symbol is selected.
        /// </summary>
        IPresetSymbolCollectionItemViewModel SelectedPresetSymbol { get; }

        void ReleasePageFocus();

        /// <summary>
        /// The id of the touch going on (or last made) on the score.
        /// </summary>
        long CurrentTouchId { get; }

        /// <summary>
        /// The viewport: how the score's pages map onto the view.
        /// </summary>
        SKMatrix Matrix { get; set; }

        /// <summary>
        /// The open score: its pages and the page data loaded for them.
        /// </summary>
        Wellevia.ClientApp.ScoreViewer.Models.ScoreModel Score { get; }
    }
}
