#pragma warning disable 1591

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Foundation.Register ("MessagePopupView")]
	partial class MessagePopupView
	{
		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand closeBtn { get; set; }


		[Foundation.Outlet]
		AppKit.NSTextField closeLabel { get; set; }


		[Foundation.Outlet]
		AppKit.NSImageView icon { get; set; }


		[Foundation.Outlet]
		AppKit.NSTextField messageLabel { get; set; }


		[Foundation.Outlet]
		AppKit.NSView okButtonContainer { get; set; }


		[Foundation.Outlet]
		AppKit.NSTextField titleLabel { get; set; }


		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewContent { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (closeBtn != null) {
				closeBtn.Dispose ();
				closeBtn = null;
			}

			if (closeLabel != null) {
				closeLabel.Dispose ();
				closeLabel = null;
			}

			if (icon != null) {
				icon.Dispose ();
				icon = null;
			}

			if (messageLabel != null) {
				messageLabel.Dispose ();
				messageLabel = null;
			}

			if (okButtonContainer != null) {
				okButtonContainer.Dispose ();
				okButtonContainer = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (viewContent != null) {
				viewContent.Dispose ();
				viewContent = null;
			}
		}
	}
}
