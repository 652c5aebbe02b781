/*
 * The collection view item class for instrument icon cells, registered under its name so AppKit
 * can create it from a nib, from a coder or from a native handle; every constructor only forwards
 * to NSCollectionViewItem.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("InstrumentIconCollectionItemViewItem")]
    public class InstrumentIconCollectionItemViewItem : NSCollectionViewItem
    {
        public InstrumentIconCollectionItemViewItem() {
        }

        public InstrumentIconCollectionItemViewItem(NSCoder coder) : base(coder) {
        }

        protected InstrumentIconCollectionItemViewItem(NSObjectFlag t) : base(t) {
        }

        protected internal InstrumentIconCollectionItemViewItem(IntPtr handle) : base(handle) {
        }

        public InstrumentIconCollectionItemViewItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(
            nibNameOrNull,
            nibBundleOrNull) {
        }
    }
}
