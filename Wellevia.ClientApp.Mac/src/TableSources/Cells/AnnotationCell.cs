/*
 * Shows an annotation as a library row. The row has its cover as a cached square image, its title,
 * its edit information, and a content area that runs the view model's SelectCommand. The square's
 * side is read from the image view's width when the bindings are made, so it follows the frame at
 * that moment.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("AnnotationCell")]
    public partial class AnnotationCell : BaseLibraryCell<AnnotationInfoViewModel>
    {
        void Initialize()
        {
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<AnnotationCell, AnnotationInfoViewModel>())
            {
                // The size is read at this point. A view 63.5 points wide gives a 63 by 63
                // request, because the cast to int drops the fraction.
                BindCachedImage(imgScanPart, vm => vm.Cover, new Tuple<int, int>(classicImageSize, classicImageSize));
                BindControl(lblCommentaryTitle, vm => vm.Title);
                BindControl(lblILineEarlyVersion, vm => vm.EditedInfo);
                BindControl(viewContent, vm => vm.SelectCommand);

                set.Apply();
            }
        }

        [Outlet]
        ViewWithCommand viewContent { get; set; }

        [Outlet]
        MvxCachedImageView imgScanPart { get; set; }

        [Outlet]
        NSTextField lblCommentaryTitle { get; set; }

        [Outlet]
        NSTextField lblILineEarlyVersion { get; set; }

        /// <summary>The scan image is a square as wide as its view.</summary>
        int classicImageSize => (int)imgScanPart.Frame.Width;

        /// <summary>
        /// A released outlet is disposed and set to null, so the null check makes a second call do
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (viewContent != null)
            {
                viewContent.Dispose();
                viewContent = null;
            }
        }
    }
}
