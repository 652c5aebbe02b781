using System;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    /// <summary>
    /// Where a paged strip of the symbol panels is scrolled to: the first item it shows of all
    /// its items, the offset, and for one of its arrows whether it shows (opacity) on which page.
    /// </summary>
    public class ScrollPosition
    {
        public int ScrolledItem { get; set; }

        public int ScrollItOf { get; set; }

        public CGPoint Position { get; set; }

        public nfloat Opacity { get; set; }

        public int CurentPage { get; set; }
    }
}
