#pragma warning disable 1591

using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
	[Foundation.Register ("PlayTypeCell")]
	partial class PlayTypeCell
	{
		[Outlet]
		AppKit.NSButton check { get; set; }

		[Outlet]
		AppKit.NSImageView img { get; set; }

		[Outlet]
		AppKit.NSTextField lbl { get; set; }

		[Outlet]
		AppKit.NSView viewCheckContainer { get; set; }

		[Outlet]
		AppKit.NSView viewSeparator { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (check != null) {
				check.Dispose ();
				check = null;
			}

			if (img != null) {
				img.Dispose ();
				img = null;
			}

			if (lbl != null) {
				lbl.Dispose ();
				lbl = null;
			}

			if (viewCheckContainer != null) {
				viewCheckContainer.Dispose ();
				viewCheckContainer = null;
			}

			if (viewSeparator != null) {
				viewSeparator.Dispose ();
				viewSeparator = null;
			}
		}
	}
}
#pragma warning restore 1591
