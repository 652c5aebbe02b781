#pragma warning disable 1591

using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
	[Foundation.Register ("SelectedInstrumentCellView")]
	partial class SelectedInstrumentCellView
	{
		[Outlet]
		AppKit.NSImageView imgClose { get; set; }

		[Outlet]
		AppKit.NSImageView imgInstrument { get; set; }

		[Outlet]
		AppKit.NSTextField lblInstrumentDescription { get; set; }

		[Outlet]
		AppKit.NSTextField lblInstrumentTitle { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand view { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCellContent { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewClose { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (imgClose != null) {
				imgClose.Dispose ();
				imgClose = null;
			}

			if (imgInstrument != null) {
				imgInstrument.Dispose ();
				imgInstrument = null;
			}

			if (lblInstrumentDescription != null) {
				lblInstrumentDescription.Dispose ();
				lblInstrumentDescription = null;
			}

			if (lblInstrumentTitle != null) {
				lblInstrumentTitle.Dispose ();
				lblInstrumentTitle = null;
			}

			if (view != null) {
				view.Dispose ();
				view = null;
			}

			if (viewCellContent != null) {
				viewCellContent.Dispose ();
				viewCellContent = null;
			}

			if (viewClose != null) {
				viewClose.Dispose ();
				viewClose = null;
			}
		}
	}
}
#pragma warning restore 1591
