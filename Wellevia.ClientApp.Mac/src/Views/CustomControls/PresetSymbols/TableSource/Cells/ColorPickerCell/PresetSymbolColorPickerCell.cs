/*
 * Collection view item class for the colour picker. Its constructors only forward to
 * NSCollectionViewItem, covering creation in code, decoding from a nib, and wrapping an existing
 * native object by handle.
 */
using System;

using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.ColorPickerCell
{
    [Register("PresetSymbolColorPickerCell")]
    public class PresetSymbolColorPickerCell : NSCollectionViewItem
    {      
        #region Constructors

        public PresetSymbolColorPickerCell() : base()
        {
        }

        // Called when created directly from a XIB file
        public PresetSymbolColorPickerCell(NSCoder coder) : base(coder)
        {
        }

        protected PresetSymbolColorPickerCell(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// Used by the Xamarin.Mac runtime when it wraps an existing native object.
        /// </summary>
        protected internal PresetSymbolColorPickerCell(IntPtr handle) : base(handle)
        {
        }

        public PresetSymbolColorPickerCell(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }

        #endregion
    }
}
