// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.PresetSymbolTabs
{
	partial class PresetSymbolAllTabViewController
	{
		[Outlet]
		AppKit.NSTextField NoResultsLbl { get; set; }

		[Outlet]
		AppKit.NSCollectionView PresetSymbolAllCollectionView { get; set; }

		[Outlet]
		AppKit.NSView SearchViewPlaceholder { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (NoResultsLbl != null) {
				NoResultsLbl.Dispose ();
				NoResultsLbl = null;
			}

			if (PresetSymbolAllCollectionView != null) {
				PresetSymbolAllCollectionView.Dispose ();
				PresetSymbolAllCollectionView = null;
			}

			if (SearchViewPlaceholder != null) {
				SearchViewPlaceholder.Dispose ();
				SearchViewPlaceholder = null;
			}
		}
	}
}
