namespace Wellevia.ClientApp.Mac.Views.Search
{
	partial class SearchBlankView
	{
		[global::Foundation.Outlet]
		private AppKit.NSTextField lblDescription { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblRecent { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblTitle { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSScrollView scrRecent { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTableView tblRecent { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField txtSearch { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (lblDescription != null)
			{
				lblDescription.Dispose();
				lblDescription = null;
			}
			if (lblRecent != null)
			{
				lblRecent.Dispose();
				lblRecent = null;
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
			if (tblRecent != null)
			{
				tblRecent.Dispose();
				tblRecent = null;
			}
			if (scrRecent != null)
			{
				scrRecent.Dispose();
				scrRecent = null;
			}
		}
	}
}
