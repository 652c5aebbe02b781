/*
 * Fills a collection cell with a content item's title, subtitle and info text. SetupView is the
 * only entry point, and callers invoke it for each item the cell shows. The cover, the context
 * menu and the instrument image outlets are left as the designer sets them.
 */
using System;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Foundation.Register("UploadCollectionCellView")]
    public partial class UploadCollectionCellView : BaseCollectionView
    {
        #region Constructors

        public UploadCollectionCellView(IntPtr handle) : base(handle)
        {
        }

        [Foundation.Export("initWithCoder:")]
        public UploadCollectionCellView(Foundation.NSCoder coder) : base(coder)
        {
        }

        private void Initialize()
        {
        }
        #endregion

        #region Public methods
        public void SetupView(ContentItemViewModel model)
        {
            // A null model sets all three labels to empty strings, which clears text left over
            // from a reused cell.
            lblTitle.StringValue = model?.Title ?? string.Empty;
            lblDescription.StringValue = model?.Sub ?? string.Empty;
            lblInstruments.StringValue = model?.Info ?? string.Empty;
        }

        private void SetInstrumentImage(AppKit.NSImageView imageView, ContentItemViewModel model, int position)
        {
        }
        #endregion
    }
}
