/*
 * Fills a collection cell with a work's title, subtitle and info text through SetupView. Callers
 * invoke it for each item the cell shows. The cover, sheet image, context menu and instrument
 * image outlets are not touched here and keep their designer state.
 */
using System;
using AppKit;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Foundation.Register("WorktitleMultiInstrumentalCollectionCellView")]
    public partial class WorktitleMultiInstrumentalCollectionCellView : BaseCollectionView
    {

        #region Constructors

        public WorktitleMultiInstrumentalCollectionCellView(IntPtr handle) : base(handle)
        {
        }

        [Foundation.Export("initWithCoder:")]
        public WorktitleMultiInstrumentalCollectionCellView(Foundation.NSCoder coder) : base(coder)
        {
        }

        private void Initialize()
        {
        }
        #endregion

        #region Public methods
        public void SetupView(ContentItemViewModel model)
        {
            // When the model or one of its fields is null, the label gets an empty string, so a
            // reused cell never shows text from its previous item.
            lblTitle.StringValue = model?.Title ?? string.Empty;
            lblDescription.StringValue = model?.Sub ?? string.Empty;
            lblInstruments.StringValue = model?.Info ?? string.Empty;
        }
        #endregion

        #region Private methods
        private void SetInstrumentImage(NSImageView imageView, ContentItemViewModel model, int position)
        {
        }
        #endregion
    }
}
