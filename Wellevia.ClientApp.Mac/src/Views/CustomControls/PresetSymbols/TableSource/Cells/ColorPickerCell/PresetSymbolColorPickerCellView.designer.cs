// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.ColorPickerCell
{
	partial class PresetSymbolColorPickerCellView
	{
		[Outlet]
		AppKit.NSBox ColorBorderView { get; set; }

		[Outlet]
		AppKit.NSBox ColorView { get; set; }

		[Outlet]
		ViewWithCommand ViewCommand { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (ColorBorderView != null) {
				ColorBorderView.Dispose ();
				ColorBorderView = null;
			}

			if (ColorView != null) {
				ColorView.Dispose ();
				ColorView = null;
			}

			if (ViewCommand != null) {
				ViewCommand.Dispose ();
				ViewCommand = null;
			}
		}
	}
}
