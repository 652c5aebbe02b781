/*
 * Backs a library cell loaded from an interface file. The constructor copies the designer outlets
 * into read-only properties, and write-only properties change how the cell looks. IsRestricted
 * hides the check mark and drag image and swaps the action icon for a dimmed restricted one, while
 * IsUnderlyingItemSaved changes the pen-mark image only while the cell is unrestricted.
 * DescriptionImages shows or hides the image container and fills it as a grid. Each time the cell
 * is attached to a superview, the underline is hidden and the subtitle is cleared.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Shared.Helper;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register(nameof(LibraryCellView))]
    public partial class LibraryCellView: CustomViewBase<LibraryCellView>
    {
        public NSImageView ImgAction { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public NSImageView ImgCheckMark { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public MvxCachedImageView ImgView { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public MvxCachedImageView ImgDescription1 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public ImageFillAspectView ImgViewForeground1 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public ImageFillAspectView ImgViewForeground2 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        
        public WelleviaTextField TxtFldDescription1 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public WelleviaTextField TxtFldDescription2 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public WelleviaTextField TxtFldDescription3 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public WelleviaTextField TxtFldDescription4 { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public WelleviaTextField TxtFldSubtitle { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public WelleviaTextField TxtFldTitle { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        
        public ViewWithCommand ViewActionContainer { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public ViewWithCommand ViewCheckMarkContainer { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public ViewWithCommand ViewContentClickable { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        
        public NSView ViewDescription { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public NSView ViewImageContainer { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public NSImageView DraggableImageView { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public NSStackView StackInfoLabels { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The base constructor loads the interface file, which connects the outlets; the
        /// read-only properties then expose them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibraryCellView() : base()
        {
            // Each property keeps the outlet value read here, so setting an outlet to null later,
            // as ReleaseDesignerOutlets does, leaves the property pointing at the old object.
            ImgAction = imgAction;
            ImgCheckMark = imgCheckMark;
            ImgView = imgView;
            ImgDescription1 = imgDescription1;
            ImgViewForeground1 = imgViewForeground1;
            ImgViewForeground2 = imgViewForeground2;
            TxtFldDescription1 = txtFldDescription1;
            TxtFldDescription2 = txtFldDescription2;
            TxtFldDescription3 = txtFldDescription3;
            TxtFldDescription4 = txtFldDescription4;
            TxtFldSubtitle = txtFldSubtitle;
            TxtFldTitle = txtFldTitle;
            ViewActionContainer = viewActionContainer;
            ViewCheckMarkContainer = viewCheckMarkContainer;
            ViewContentClickable = viewContentClickable;
            ViewDescription = viewDescription;
            ViewImageContainer = viewImageContainer;
            // The designer outlet behind this property is named DraggableImg, not following the
            // camel-case pattern of the others.
            DraggableImageView = DraggableImg;
            StackInfoLabels = stackInfoLabels;
        }

        private bool _isUnderlyingItemSaved;
        public bool IsUnderlyingItemSaved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A new cell stores false, so assigning false first returns here and the check
                // mark keeps the image set in the interface file.
                if (_isUnderlyingItemSaved == value)
                    return;

                _isUnderlyingItemSaved = value;

                // While restricted, the value is stored but the image is left unchanged, and
                // clearing IsRestricted later unhides the check mark without refreshing its image.
                if(!_isRestricted)
                    ImgCheckMark.Image = value ? NSImageHelper.GetPenMarkImageSelected() : NSImageHelper.GetPenMarkImage();
            }
        }

        private IList<InstrumentationModel> _descriptionImages;
        public IList<InstrumentationModel> DescriptionImages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // IList equality is by reference, so reassigning the same list after changing its
                // contents returns here without redrawing the grid.
                if (_descriptionImages == value)
                    return;

                _descriptionImages = value;
                if (_descriptionImages != null)
                {
                }

                // Only null hides the container; an empty list leaves it visible with an empty
                // grid.
                ViewImageContainer.Hidden = _descriptionImages == null;
                ViewImageContainer.Shadow = NSImageHelper.GetNkShadow();
                var images = NSImageHelper.GetNSImages(_descriptionImages);

                ViewImageContainer?.SetGridImages(images.ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideActionButtons()
        {
            // Nothing in this class unhides the stack, so the call cannot be undone through this
            // class.
            stackActionButtons.Hidden = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ViewDidMoveToSuperview()
        {
            // AppKit also calls this when the view is removed, with Superview null, and this check
            // skips Initialize in that case.
            if (Superview != null)
            {
                // Runs on every attach, so a subtitle set before the cell is added to a superview
                // is erased.
                Initialize();
            }
        }

        /// <summary>
        /// Defaults to false, so a new cell shows the check mark, the drag image and the
        /// unrestricted icon state from the interface file.
        /// </summary>
        private bool _isRestricted;

        public bool IsRestricted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _isRestricted)
                    return;

                _isRestricted = value;
                // The check mark and drag image are hidden whenever the cell is restricted and
                // shown again when it is not.
                ImgCheckMark.Hidden = value;
                DraggableImageView.Hidden = value;
                if (value)
                {
                    // The outlet behind ImgAction is a WelleViaImageView, whose MouseUp sets
                    // AlphaValue back to 1, so clicking a restricted icon clears this dimming.
                    ImgAction.AlphaValue = 0.5f;
                    ImgAction.SetResourceImage("ic_restricted");
                }
                else
                {
                    ImgAction.AlphaValue = 1f;
                    ImgAction.SetResourceImage("ic_3dots");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            boxUnderline.Hidden = true;
            TxtFldSubtitle.StringValue = "";
        }
    }
}
