using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// The preview of one page of the selected-pages strip, shown over the page selector at the
    /// point that was clicked; the ratio chosen in it is handed back through OnSaveRatio.
    /// </summary>
    [Register(nameof(PreviewSelectedPageView))]
    public class PreviewSelectedPageView : NSView
    {
        public PreviewSelectedPageView()
        {
        }

        public PreviewSelectedPageView(CGRect frameRect) : base(frameRect)
        {
        }

        protected internal PreviewSelectedPageView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Raised with the page and the ratio chosen for it.
        /// </summary>
        public event Action<int?, double> OnSaveRatio;

        /// <summary>
        /// The page shown; null shows none.
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Whether the page may be struck out from the preview.
        /// </summary>
        public bool IsScratchable { get; set; }
    }
}
