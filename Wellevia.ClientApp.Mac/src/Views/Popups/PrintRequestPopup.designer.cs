#pragma warning disable 1591

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Foundation.Register ("PrintRequestPopup")]
	partial class PrintRequestPopup
	{
		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand checkboxContainer { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand closeBtn { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView closeIcon { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand contentView { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField editionTitle { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField noteLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextView noteTextView { get; set; }

		[Foundation.Outlet]
		AppKit.NSScrollView noteTextViewContainer { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.TextViews.CustomAreaClickableTextField policiesLabel { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand sendRequestBtn { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField sendRequestLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField validationLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (checkboxContainer != null) {
				checkboxContainer.Dispose ();
				checkboxContainer = null;
			}

			if (closeBtn != null) {
				closeBtn.Dispose ();
				closeBtn = null;
			}

			if (closeIcon != null) {
				closeIcon.Dispose ();
				closeIcon = null;
			}

			if (contentView != null) {
				contentView.Dispose ();
				contentView = null;
			}

			if (editionTitle != null) {
				editionTitle.Dispose ();
				editionTitle = null;
			}

			if (noteLabel != null) {
				noteLabel.Dispose ();
				noteLabel = null;
			}

			if (noteTextView != null) {
				noteTextView.Dispose ();
				noteTextView = null;
			}

			if (noteTextViewContainer != null) {
				noteTextViewContainer.Dispose ();
				noteTextViewContainer = null;
			}

			if (policiesLabel != null) {
				policiesLabel.Dispose ();
				policiesLabel = null;
			}

			if (sendRequestBtn != null) {
				sendRequestBtn.Dispose ();
				sendRequestBtn = null;
			}

			if (sendRequestLabel != null) {
				sendRequestLabel.Dispose ();
				sendRequestLabel = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (validationLabel != null) {
				validationLabel.Dispose ();
				validationLabel = null;
			}
		}
	}
}
