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
	partial class PresetSymbolCommonTabViewController
	{
		[Outlet]
		AppKit.NSCollectionView PresetSymbolCommonCollectionView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (PresetSymbolCommonCollectionView != null) {
				PresetSymbolCommonCollectionView.Dispose ();
				PresetSymbolCommonCollectionView = null;
			}
		}
	}
}
