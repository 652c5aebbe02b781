/*
 * A registered collection cell view with four designer outlets: an image, a title, a description
 * and a command view. Read-only properties expose them so other code can fill the cell.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Carousel
{
    [Register("CarouselCellView")]
    public class CarouselCellView : BaseCollectionView
    {
        public CarouselCellView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Exported as initWithCoder:, this constructor is the one used when the cell is loaded
        /// from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public CarouselCellView(NSCoder coder) : base(coder)
        {
        }

        private void Initialize()
        {
        }

        [Outlet]
        private
        MvxCachedImageView img { get; set; }

        [Outlet]
        private
        WelleviaTextField lblDescription { get; set; }

        [Outlet]
        private
        WelleviaTextField lblTitle { get; set; }

        [Outlet]
        private
        ViewWithCommand viewCommand { get; set; }

        /// <summary>
        /// The outlets keep private setters, so only the designer connection assigns them; these
        /// accessors return null until it does.
        /// </summary>
        public MvxCachedImageView Img => img;

        public WelleviaTextField LblDescription => lblDescription;

        public WelleviaTextField LblTitle => lblTitle;

        public ViewWithCommand ViewCommand => viewCommand;

        private void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed only if set and then cleared, so a repeated call does
            // nothing and the accessors return null afterwards.
            if (img != null) {
                img.Dispose();
                img = null;
            }
            if (lblDescription != null) {
                lblDescription.Dispose();
                lblDescription = null;
            }
            if (lblTitle != null) {
                lblTitle.Dispose();
                lblTitle = null;
            }
            if (viewCommand != null) {
                viewCommand.Dispose();
                viewCommand = null;
            }
        }
    }
}
