/*
 * The collection view item class for instrument cells, registered under its name so AppKit can
 * create it from a nib, from a coder or from a native handle; every constructor only forwards to
 * NSCollectionViewItem.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("InstrumentCollectionViewItem")]
    public class InstrumentCollectionViewItem : NSCollectionViewItem
    {
        public InstrumentCollectionViewItem() {
        }

        public InstrumentCollectionViewItem(NSCoder coder) : base(coder) {
        }

        protected InstrumentCollectionViewItem(NSObjectFlag t) : base(t) {
        }

        protected internal InstrumentCollectionViewItem(IntPtr handle) : base(handle) {
        }

        public InstrumentCollectionViewItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull,
            nibBundleOrNull) {
        }
    }
}
