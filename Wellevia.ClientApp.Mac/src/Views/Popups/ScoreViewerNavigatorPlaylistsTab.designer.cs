#pragma warning disable 1591

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Foundation.Register ("ScoreViewerNavigatorPlaylistsTab")]
	partial class ScoreViewerNavigatorPlaylistsTab
	{
		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand autoPlayCheckBox { get; set; }

		[Foundation.Outlet]
		AppKit.NSView autoPlayContainerTopLine { get; set; }

		[Foundation.Outlet]
		AppKit.NSBox autoPlayEnabledBackground { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField autoPlayLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSView autoPlaySkeleton { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand backBtn { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField backLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSView content { get; set; }

		[Foundation.Outlet]
		AppKit.NSView contentSkeletons { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField noInstrumentsLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField noPlaylistsLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSTableView playlists { get; set; }

		[Foundation.Outlet]
		AppKit.NSView playlistsContent { get; set; }

		[Foundation.Outlet]
		AppKit.NSView playlistsSkeleton { get; set; }

		[Foundation.Outlet]
		AppKit.NSView selectedPlaylistContent { get; set; }

		[Foundation.Outlet]
		AppKit.NSTableView selectedPlaylistParts { get; set; }

		[Foundation.Outlet]
		AppKit.NSView selectedPlaylistSkeleton { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField selectedPlaylistTitle { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (autoPlayCheckBox != null) {
				autoPlayCheckBox.Dispose ();
				autoPlayCheckBox = null;
			}

			if (autoPlayContainerTopLine != null) {
				autoPlayContainerTopLine.Dispose ();
				autoPlayContainerTopLine = null;
			}

			if (autoPlayEnabledBackground != null) {
				autoPlayEnabledBackground.Dispose ();
				autoPlayEnabledBackground = null;
			}

			if (autoPlayLabel != null) {
				autoPlayLabel.Dispose ();
				autoPlayLabel = null;
			}

			if (autoPlaySkeleton != null) {
				autoPlaySkeleton.Dispose ();
				autoPlaySkeleton = null;
			}

			if (backBtn != null) {
				backBtn.Dispose ();
				backBtn = null;
			}

			if (backLabel != null) {
				backLabel.Dispose ();
				backLabel = null;
			}

			if (content != null) {
				content.Dispose ();
				content = null;
			}
	
			if (contentSkeletons != null) {
				contentSkeletons.Dispose ();
				contentSkeletons = null;
			}

			if (noInstrumentsLabel != null) {
				noInstrumentsLabel.Dispose ();
				noInstrumentsLabel = null;
			}

			if (noPlaylistsLabel != null) {
				noPlaylistsLabel.Dispose ();
				noPlaylistsLabel = null;
			}

			if (playlists != null) {
				playlists.Dispose ();
				playlists = null;
			}

			if (playlistsContent != null) {
				playlistsContent.Dispose ();
				playlistsContent = null;
			}

			if (playlistsSkeleton != null) {
				playlistsSkeleton.Dispose ();
				playlistsSkeleton = null;
			}

			if (selectedPlaylistContent != null) {
				selectedPlaylistContent.Dispose ();
				selectedPlaylistContent = null;
			}

			if (selectedPlaylistParts != null) {
				selectedPlaylistParts.Dispose ();
				selectedPlaylistParts = null;
			}

			if (selectedPlaylistSkeleton != null) {
				selectedPlaylistSkeleton.Dispose ();
				selectedPlaylistSkeleton = null;
			}

			if (selectedPlaylistTitle != null) {
				selectedPlaylistTitle.Dispose ();
				selectedPlaylistTitle = null;
			}
		}
	}
}
