#pragma warning disable 1591

using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
	[Foundation.Register ("PlaylistCell")]
	partial class PlaylistCell
	{
		[Outlet]
		AppKit.NSBox boxUnderline { get; set; }

		[Outlet]
		AppKit.NSCollectionView collectionImgDescriptions { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint constraintInstrumentIconCollectionWidth { get; set; }

		[Outlet]
		AppKit.NSImageView imgAction { get; set; }

		[Outlet]
		AppKit.NSImageView imgCheckMark { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ImageFillAspectView imgDescription { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView imgView { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ImageFillAspectView imgViewForeground1 { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ImageFillAspectView imgViewForeground2 { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldDescription1 { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldDescription2 { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldDescription3 { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldDescription4 { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldSubtitle { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldTitle { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewActionContainer { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCheckMarkContainer { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewContentClickable { get; set; }

		[Outlet]
		AppKit.NSView viewDescription { get; set; }

		[Outlet]
		AppKit.NSView viewImageContainer { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (boxUnderline != null) {
				boxUnderline.Dispose ();
				boxUnderline = null;
			}

			if (collectionImgDescriptions != null) {
				collectionImgDescriptions.Dispose ();
				collectionImgDescriptions = null;
			}

			if (constraintInstrumentIconCollectionWidth != null) {
				constraintInstrumentIconCollectionWidth.Dispose ();
				constraintInstrumentIconCollectionWidth = null;
			}

			if (imgAction != null) {
				imgAction.Dispose ();
				imgAction = null;
			}

			if (imgCheckMark != null) {
				imgCheckMark.Dispose ();
				imgCheckMark = null;
			}

			if (imgDescription != null) {
				imgDescription.Dispose ();
				imgDescription = null;
			}

			if (imgView != null) {
				imgView.Dispose ();
				imgView = null;
			}

			if (imgViewForeground1 != null) {
				imgViewForeground1.Dispose ();
				imgViewForeground1 = null;
			}

			if (imgViewForeground2 != null) {
				imgViewForeground2.Dispose ();
				imgViewForeground2 = null;
			}

			if (txtFldDescription1 != null) {
				txtFldDescription1.Dispose ();
				txtFldDescription1 = null;
			}

			if (txtFldDescription2 != null) {
				txtFldDescription2.Dispose ();
				txtFldDescription2 = null;
			}

			if (txtFldDescription3 != null) {
				txtFldDescription3.Dispose ();
				txtFldDescription3 = null;
			}

			if (txtFldDescription4 != null) {
				txtFldDescription4.Dispose ();
				txtFldDescription4 = null;
			}

			if (txtFldSubtitle != null) {
				txtFldSubtitle.Dispose ();
				txtFldSubtitle = null;
			}

			if (txtFldTitle != null) {
				txtFldTitle.Dispose ();
				txtFldTitle = null;
			}

			if (viewActionContainer != null) {
				viewActionContainer.Dispose ();
				viewActionContainer = null;
			}

			if (viewCheckMarkContainer != null) {
				viewCheckMarkContainer.Dispose ();
				viewCheckMarkContainer = null;
			}

			if (viewContentClickable != null) {
				viewContentClickable.Dispose ();
				viewContentClickable = null;
			}

			if (viewDescription != null) {
				viewDescription.Dispose ();
				viewDescription = null;
			}

			if (viewImageContainer != null) {
				viewImageContainer.Dispose ();
				viewImageContainer = null;
			}
		}
	}
}
#pragma warning restore 1591
