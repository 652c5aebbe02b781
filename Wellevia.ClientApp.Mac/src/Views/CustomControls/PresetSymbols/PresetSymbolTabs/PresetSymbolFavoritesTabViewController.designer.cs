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
	partial class PresetSymbolFavoritesTabViewController
	{
		[Outlet]
		AppKit.NSTextField NoFavoritesLbl { get; set; }

		[Outlet]
		AppKit.NSCollectionView PresetSymbolFavoritesCollectionView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (NoFavoritesLbl != null) {
				NoFavoritesLbl.Dispose ();
				NoFavoritesLbl = null;
			}

			if (PresetSymbolFavoritesCollectionView != null) {
				PresetSymbolFavoritesCollectionView.Dispose ();
				PresetSymbolFavoritesCollectionView = null;
			}
		}
	}
}
