using Foundation;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    partial class LibraryCellView
    {
        [Outlet]
        AppKit.NSBox boxUnderline { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSImageView DraggableImg { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleViaImageView imgAction { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleViaImageView imgCheckMark { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        MvxCachedImageView imgDescription1 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSImageView imgDescription2 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSImageView imgDescription3 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        MvxCachedImageView imgView { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        ImageFillAspectView imgViewForeground1 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        ImageFillAspectView imgViewForeground2 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSStackView stackActionButtons { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSStackView stackInfoLabels { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleviaTextField txtFldDescription1 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleviaTextField txtFldDescription2 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleviaTextField txtFldDescription3 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleviaTextField txtFldDescription4 { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleviaTextField txtFldSubtitle { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        WelleviaTextField txtFldTitle { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        ViewWithCommand viewActionContainer { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        ViewWithCommand viewCheckMarkContainer { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        ViewWithCommand viewContentClickable { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSView viewDescription { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        AppKit.NSView viewImageContainer { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
            if (boxUnderline != null) {
                boxUnderline.Dispose ();
                boxUnderline = null;
            }

            if (DraggableImg != null) {
                DraggableImg.Dispose ();
                DraggableImg = null;
            }

            if (imgAction != null) {
                imgAction.Dispose ();
                imgAction = null;
            }

            if (imgCheckMark != null) {
                imgCheckMark.Dispose ();
                imgCheckMark = null;
            }

            if (imgDescription1 != null) {
                imgDescription1.Dispose ();
                imgDescription1 = null;
            }

            if (imgDescription2 != null) {
                imgDescription2.Dispose ();
                imgDescription2 = null;
            }

            if (imgDescription3 != null) {
                imgDescription3.Dispose ();
                imgDescription3 = null;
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

            if (stackActionButtons != null) {
                stackActionButtons.Dispose ();
                stackActionButtons = null;
            }

            if (stackInfoLabels != null) {
                stackInfoLabels.Dispose ();
                stackInfoLabels = null;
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
