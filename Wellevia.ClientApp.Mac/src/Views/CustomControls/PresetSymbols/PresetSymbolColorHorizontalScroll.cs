using System;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    /// <summary>
    /// Paging scroll view holding the colour strip; the palette control casts its enclosing scroll
    /// view to this type.
    /// </summary>
    [Register(nameof(PresetSymbolColorHorizontalScroll))]
    public class PresetSymbolColorHorizontalScroll : BaseScrollViewWithPaging
    {
        public PresetSymbolColorHorizontalScroll(CGRect frameRect) : base(frameRect)
        {
           
        }

        protected PresetSymbolColorHorizontalScroll(NSObjectFlag t) : base(t)
        {
          
        }

        protected internal PresetSymbolColorHorizontalScroll(IntPtr handle) : base(handle)
        {
          
        }

        public PresetSymbolColorHorizontalScroll() : base()
        {
           
        }

        /// <summary>
        /// Coder constructor used when the view is loaded from a nib.
        /// </summary>
        public PresetSymbolColorHorizontalScroll(NSCoder coder) : base(coder)
        {
          
        }

        /// <summary>
        /// Raised with where the strip's arrows stand as it turns to a page: the left arrow, then
        /// the right one (an opacity of 0 is an arrow at its end, that does not show).
        /// </summary>
        public new event EventHandler<ScrollPosition[]> Scrolled;

        /// <summary>
        /// The strip shows the page of swatches the row is on (a page as wide as the strip).
        /// </summary>
        public void SetCurrentPage(int row)
        {
            var width = ContentView.Bounds.Width;
            var documentWidth = DocumentView?.Frame.Width ?? 0;
            if (width <= 0 || documentWidth <= 0)
                return;
            var pageCount = (int)Math.Ceiling((double)(documentWidth / width));
            var itemWidth = (DocumentView as AppKit.NSCollectionView)?.MaxItemSize.Width ?? 0;
            var page = itemWidth > 0 ? (int)(row * itemWidth / width) : 0;
            page = Math.Max(0, Math.Min(pageCount - 1, page));
            ContentView.SetBoundsOrigin(new CGPoint(page * width, ContentView.Bounds.Y));
            Scrolled?.Invoke(this, new[]
            {
                new ScrollPosition { CurentPage = page, Opacity = page == 0 ? 0 : 1 },
                new ScrollPosition { CurentPage = page, Opacity = page == pageCount - 1 ? 0 : 1 }
            });
        }
    }
}
