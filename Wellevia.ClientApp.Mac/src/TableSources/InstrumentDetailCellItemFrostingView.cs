using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources
{
    /// <summary>
    /// The frosted placeholder row shown over items that are not loaded yet; a table source removes it once the items are loaded.
    /// </summary>
    [Register(nameof(InstrumentDetailCellItemFrostingView))]
    public class InstrumentDetailCellItemFrostingView : NSView
    {
        public InstrumentDetailCellItemFrostingView()
        {
        }

        public InstrumentDetailCellItemFrostingView(IntPtr handle) : base(handle)
        {
        }
    }
}
