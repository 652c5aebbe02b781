using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    partial class WorktitleView
    {
        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand artistButton { get; set; }

        [Outlet]
        AppKit.NSTextField artistLabel { get; set; }

        [Outlet]
        AppKit.NSView btnActionContainer { get; set; }

        [Outlet]
        AppKit.NSView btnViewAllPartsPlaceholder { get; set; }

        [Outlet]
        AppKit.NSLayoutConstraint constraintHeightTblParts { get; set; }

        [Outlet]
        AppKit.NSTextField descriptionLabel { get; set; }

        [Outlet]
        AppKit.NSTextField editionLabel { get; set; }

        [Outlet]
        AppKit.NSView followingView { get; set; }

        [Outlet]
        AppKit.NSTextField genreLabel { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView headerCoverImage { get; set; }

        [Outlet]
        AppKit.NSImageView imageFrame { get; set; }

        [Outlet]
        AppKit.NSView imgContainer { get; set; }

        [Outlet]
        AppKit.NSTextField instrumentationLable { get; set; }

        [Outlet]
        AppKit.NSTextField lblCopyright { get; set; }

        [Outlet]
        AppKit.NSTextField LblMore { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblParts { get; set; }

        [Outlet]
        AppKit.NSTextField lblRestricted { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblSubtitle { get; set; }

        [Outlet]
        AppKit.NSTextField lblWorktitleType { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand MoreSectionClickAreaView { get; set; }

        [Outlet]
        AppKit.NSTextField nameLabel { get; set; }

        [Outlet]
        AppKit.NSView overlay { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand print { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView profilePhotoImage { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand publisherButton { get; set; }

        [Outlet]
        AppKit.NSTextField publisherLabel { get; set; }

        [Outlet]
        AppKit.NSBox restrictedView { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand restrictedViewActionReciever { get; set; }

        [Outlet]
        AppKit.NSTableView tblParts { get; set; }

        [Outlet]
        AppKit.NSTextField titleLabel { get; set; }

        [Outlet]
        AppKit.NSView viewContainerBtnViewAllParts { get; set; }

        [Outlet]
        AppKit.NSView viewContainerLblParts { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.NotScrollableScrollView viewContainerTblParts { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewWithCommandInstrumentation { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (artistButton != null) {
                artistButton.Dispose ();
                artistButton = null;
            }

            if (artistLabel != null) {
                artistLabel.Dispose ();
                artistLabel = null;
            }

            if (btnActionContainer != null) {
                btnActionContainer.Dispose ();
                btnActionContainer = null;
            }

            if (btnViewAllPartsPlaceholder != null) {
                btnViewAllPartsPlaceholder.Dispose ();
                btnViewAllPartsPlaceholder = null;
            }

            if (constraintHeightTblParts != null) {
                constraintHeightTblParts.Dispose ();
                constraintHeightTblParts = null;
            }

            if (descriptionLabel != null) {
                descriptionLabel.Dispose ();
                descriptionLabel = null;
            }

            if (editionLabel != null) {
                editionLabel.Dispose ();
                editionLabel = null;
            }

            if (followingView != null) {
                followingView.Dispose ();
                followingView = null;
            }

            if (genreLabel != null) {
                genreLabel.Dispose ();
                genreLabel = null;
            }

            if (headerCoverImage != null) {
                headerCoverImage.Dispose ();
                headerCoverImage = null;
            }

            if (imageFrame != null) {
                imageFrame.Dispose ();
                imageFrame = null;
            }

            if (imgContainer != null) {
                imgContainer.Dispose ();
                imgContainer = null;
            }

            if (instrumentationLable != null) {
                instrumentationLable.Dispose ();
                instrumentationLable = null;
            }

            if (lblCopyright != null) {
                lblCopyright.Dispose ();
                lblCopyright = null;
            }

            if (LblMore != null) {
                LblMore.Dispose ();
                LblMore = null;
            }

            if (lblParts != null) {
                lblParts.Dispose ();
                lblParts = null;
            }

            if (lblRestricted != null) {
                lblRestricted.Dispose ();
                lblRestricted = null;
            }

            if (lblSubtitle != null) {
                lblSubtitle.Dispose ();
                lblSubtitle = null;
            }

            if (lblWorktitleType != null) {
                lblWorktitleType.Dispose ();
                lblWorktitleType = null;
            }

            if (MoreSectionClickAreaView != null) {
                MoreSectionClickAreaView.Dispose ();
                MoreSectionClickAreaView = null;
            }

            if (nameLabel != null) {
                nameLabel.Dispose ();
                nameLabel = null;
            }

            if (overlay != null) {
                overlay.Dispose ();
                overlay = null;
            }

            if (print != null) {
                print.Dispose ();
                print = null;
            }

            if (profilePhotoImage != null) {
                profilePhotoImage.Dispose ();
                profilePhotoImage = null;
            }

            if (publisherButton != null) {
                publisherButton.Dispose ();
                publisherButton = null;
            }

            if (publisherLabel != null) {
                publisherLabel.Dispose ();
                publisherLabel = null;
            }

            if (restrictedView != null) {
                restrictedView.Dispose ();
                restrictedView = null;
            }

            if (restrictedViewActionReciever != null) {
                restrictedViewActionReciever.Dispose ();
                restrictedViewActionReciever = null;
            }

            if (tblParts != null) {
                tblParts.Dispose ();
                tblParts = null;
            }

            if (titleLabel != null) {
                titleLabel.Dispose ();
                titleLabel = null;
            }

            if (viewContainerBtnViewAllParts != null) {
                viewContainerBtnViewAllParts.Dispose ();
                viewContainerBtnViewAllParts = null;
            }

            if (viewContainerLblParts != null) {
                viewContainerLblParts.Dispose ();
                viewContainerLblParts = null;
            }

            if (viewContainerTblParts != null) {
                viewContainerTblParts.Dispose ();
                viewContainerTblParts = null;
            }

            if (viewWithCommandInstrumentation != null) {
                viewWithCommandInstrumentation.Dispose ();
                viewWithCommandInstrumentation = null;
            }
        }
    }
}
