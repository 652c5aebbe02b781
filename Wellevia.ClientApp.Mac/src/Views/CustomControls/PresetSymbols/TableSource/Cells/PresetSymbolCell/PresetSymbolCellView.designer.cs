// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell
{
	partial class PresetSymbolCellView
	{
		[Outlet]
		AppKit.NSBox _PresetBackgroundView { get; set; }

		[Outlet]
		ViewWithCommand _PresetRemoveClickableView { get; set; }

		[Outlet]
		AppKit.NSImageView _PresetRemoveImg { get; set; }

		[Outlet]
		ViewWithCommand _PresetSymbolClickView { get; set; }

		[Outlet]
		SvgDrawerView _PresetSymbolDrawerView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_PresetBackgroundView != null) {
				_PresetBackgroundView.Dispose ();
				_PresetBackgroundView = null;
			}

			if (_PresetRemoveClickableView != null) {
				_PresetRemoveClickableView.Dispose ();
				_PresetRemoveClickableView = null;
			}

			if (_PresetRemoveImg != null) {
				_PresetRemoveImg.Dispose ();
				_PresetRemoveImg = null;
			}

			if (_PresetSymbolClickView != null) {
				_PresetSymbolClickView.Dispose ();
				_PresetSymbolClickView = null;
			}

			if (_PresetSymbolDrawerView != null) {
				_PresetSymbolDrawerView.Dispose ();
				_PresetSymbolDrawerView = null;
			}
		}
	}
}
