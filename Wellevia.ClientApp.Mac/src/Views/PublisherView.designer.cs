using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
	partial class PublisherView
	{
		[Outlet]
		AppKit.NSView libraryTabView { get; set; }

		[Outlet]
		AppKit.NSTabViewItem tabItemDiscover { get; set; }

		[Outlet]
		AppKit.NSTabViewItem tabItemLibrary { get; set; }

		[Outlet]
		AppKit.NSTabView tabView { get; set; }

		[Outlet]
		AppKit.NSTableView tblViewDiscover { get; set; }

		[Outlet]
		AppKit.NSView viewBtnDiscoverContainer { get; set; }

		[Outlet]
		AppKit.NSView viewBtnLibraryContainer { get; set; }

		[Outlet]
		AppKit.NSView viewContainerSearch { get; set; }

		[Outlet]
		AppKit.NSView viewHeaderContainer { get; set; }

		[Outlet]
		AppKit.NSView viewTabButtonContainer { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (libraryTabView != null) {
				libraryTabView.Dispose ();
				libraryTabView = null;
			}

			if (tabItemDiscover != null) {
				tabItemDiscover.Dispose ();
				tabItemDiscover = null;
			}

			if (tabItemLibrary != null) {
				tabItemLibrary.Dispose ();
				tabItemLibrary = null;
			}

			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}

			if (tblViewDiscover != null) {
				tblViewDiscover.Dispose ();
				tblViewDiscover = null;
			}

			if (viewBtnDiscoverContainer != null) {
				viewBtnDiscoverContainer.Dispose ();
				viewBtnDiscoverContainer = null;
			}

			if (viewBtnLibraryContainer != null) {
				viewBtnLibraryContainer.Dispose ();
				viewBtnLibraryContainer = null;
			}

			if (viewContainerSearch != null) {
				viewContainerSearch.Dispose ();
				viewContainerSearch = null;
			}

			if (viewHeaderContainer != null) {
				viewHeaderContainer.Dispose ();
				viewHeaderContainer = null;
			}

			if (viewTabButtonContainer != null) {
				viewTabButtonContainer.Dispose ();
				viewTabButtonContainer = null;
			}
		}
	}
}
