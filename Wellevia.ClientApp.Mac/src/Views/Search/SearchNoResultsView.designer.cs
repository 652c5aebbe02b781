namespace Wellevia.ClientApp.Mac.Views.Search
{
	partial class SearchNoResultsView
	{
		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ImageFitAspectView imgNotes { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblMeantime { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblMessage { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblTitle { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField txtSearch { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (imgNotes != null)
			{
				imgNotes.Dispose();
				imgNotes = null;
			}
			if (lblMeantime != null)
			{
				lblMeantime.Dispose();
				lblMeantime = null;
			}
			if (lblMessage != null)
			{
				lblMessage.Dispose();
				lblMessage = null;
			}
			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}
			if (txtSearch != null)
			{
				txtSearch.Dispose();
				txtSearch = null;
			}
		}
	}
}
