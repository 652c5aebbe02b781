// WARNING
//
// This file has been generated automatically by Xamarin Studio Community to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
	partial class ProfileHeader
	{
		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView img { get; set; }

		[Outlet]
		AppKit.NSTextField lblCancel { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblEditDescription { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblEditName { get; set; }

		[Outlet]
		AppKit.NSTextField lblInstruments { get; set; }

		[Outlet]
		AppKit.NSTextField lblName { get; set; }

		[Outlet]
		AppKit.NSTextField lblProfileDescription { get; set; }

		[Outlet]
		AppKit.NSTextField lblSave { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblValidationName { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandCancel { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandChangeProfileImage { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandSave { get; set; }

		[Outlet]
		AppKit.NSView viewContainerEditButtons { get; set; }

		[Outlet]
		AppKit.NSView viewContainerEditDescription { get; set; }

		[Outlet]
		AppKit.NSView viewContainerEditName { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (img != null) {
				img.Dispose ();
				img = null;
			}

			if (lblCancel != null) {
				lblCancel.Dispose ();
				lblCancel = null;
			}

			if (lblEditDescription != null) {
				lblEditDescription.Dispose ();
				lblEditDescription = null;
			}

			if (lblEditName != null) {
				lblEditName.Dispose ();
				lblEditName = null;
			}

			if (lblInstruments != null) {
				lblInstruments.Dispose ();
				lblInstruments = null;
			}

			if (lblName != null) {
				lblName.Dispose ();
				lblName = null;
			}

			if (lblProfileDescription != null) {
				lblProfileDescription.Dispose ();
				lblProfileDescription = null;
			}

			if (lblSave != null) {
				lblSave.Dispose ();
				lblSave = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (lblValidationName != null) {
				lblValidationName.Dispose ();
				lblValidationName = null;
			}

			if (viewCommandCancel != null) {
				viewCommandCancel.Dispose ();
				viewCommandCancel = null;
			}

			if (viewCommandChangeProfileImage != null) {
				viewCommandChangeProfileImage.Dispose ();
				viewCommandChangeProfileImage = null;
			}

			if (viewCommandSave != null) {
				viewCommandSave.Dispose ();
				viewCommandSave = null;
			}

			if (viewContainerEditButtons != null) {
				viewContainerEditButtons.Dispose ();
				viewContainerEditButtons = null;
			}

			if (viewContainerEditDescription != null) {
				viewContainerEditDescription.Dispose ();
				viewContainerEditDescription = null;
			}

			if (viewContainerEditName != null) {
				viewContainerEditName.Dispose ();
				viewContainerEditName = null;
			}
		}
	}
}
