using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources
{
    /// <summary>
    /// The row showing that the next page of items is loading; a table source removes it once the items are loaded.
    /// </summary>
    [Register(nameof(InstrumentDetailLoadingIndicatorView))]
    public class InstrumentDetailLoadingIndicatorView : NSView
    {
        public InstrumentDetailLoadingIndicatorView()
        {
        }

        public InstrumentDetailLoadingIndicatorView(IntPtr handle) : base(handle)
        {
        }
    }
}
