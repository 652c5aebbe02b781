using System;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Item of the instruments collection; its view shows one instrument.
    /// </summary>
    public class InstrumentCollectionViewItem : NSCollectionViewItem
    {
        public InstrumentCollectionViewItem()
        {
        }

        public InstrumentCollectionViewItem(IntPtr handle) : base(handle)
        {
        }
    }
}
