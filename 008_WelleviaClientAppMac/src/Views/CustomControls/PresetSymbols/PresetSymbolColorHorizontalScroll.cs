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
    }
}
