/*
 * Declares a collection view item type registered with the Objective-C runtime under the name
 * DynamicSymbolCell, so nibs and collection views can create it by that name. None of its
 * constructors add anything to NSCollectionViewItem.
 */
using System;
using Foundation;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols
{
    [Register("DynamicSymbolCell")]
    public class DynamicSymbolCell : NSCollectionViewItem
    {
        public DynamicSymbolCell()
        {
        }

        public DynamicSymbolCell(NSCoder coder) : base(coder)
        {
        }

        protected DynamicSymbolCell(NSObjectFlag t) : base(t)
        {
        }

        protected internal DynamicSymbolCell(IntPtr handle) : base(handle)
        {
        }

        public DynamicSymbolCell(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }
    }
}
