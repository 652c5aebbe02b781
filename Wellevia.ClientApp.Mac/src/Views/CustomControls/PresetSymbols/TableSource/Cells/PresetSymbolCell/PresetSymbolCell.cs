/*
 * Collection view item class that the tab controllers register for the "PresetSymbolCell"
 * identifier. Each constructor only forwards to NSCollectionViewItem, for creation in code, from a
 * nib coder or from a native handle.
 */
using System;

using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell
{
    [Register("PresetSymbolCell")]
    public class PresetSymbolCell : NSCollectionViewItem
    {
        #region Constructors

        public PresetSymbolCell() : base()
        {
        }

        // Called when created directly from a XIB file
        public PresetSymbolCell(NSCoder coder) : base(coder)
        {
        }

        protected PresetSymbolCell(NSObjectFlag t) : base(t)
        {
        }

        protected internal PresetSymbolCell(IntPtr handle) : base(handle)
        {
        }

        public PresetSymbolCell(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }

        #endregion
    }
}
