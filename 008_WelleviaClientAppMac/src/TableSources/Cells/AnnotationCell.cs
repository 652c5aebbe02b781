using System;
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Tools.Helper;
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

        /// <summary>
        /// Row for an annotation: cached scan image, commentary title, early-version marker and
        /// tablet marker.
        /// </summary>
        protected override void SetupCellView()
        {
            base.SetupCellView();
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<AnnotationCell, AnnotationInfoViewModel>())
            {
                // The scan image is requested as a square, with width and height both set to
                // classicImageSize.
                BindCachedImage(imgScanPart, vm => vm.ScanPartUrl, new Tuple<int, int>(classicImageSize, classicImageSize));
                BindControl(lblCommentaryTitle, vm => vm.CommentaryTitle);
                BindControl(lblILineEarlyVersion, vm => vm.ILineEarlyVersionView);
                // The early-version label gets its text and its visibility from separate
                // properties, so the text can be set and still hidden.
                BindVisibility(lblILineEarlyVersion, vm => vm.IsEarlyVersion);
                BindVisibility(viewTabletView, vm => vm.DisplayOnTablet);
                BindControl(viewContent, vm => vm.AnnotationClickCommand);

                set.Apply();
            }
        }

        [Outlet]
        NSView viewContent { get; set; }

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
