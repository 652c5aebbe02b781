namespace Wellevia.ClientApp.Mac.Views.Search
{
	partial class SearchRecentView
	{
		[global::Foundation.Outlet]
		private AppKit.NSTextField lblRecent { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTableView tblRecent { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (lblRecent != null)
			{
				lblRecent.Dispose();
				lblRecent = null;
			}
			if (tblRecent != null)
			{
				tblRecent.Dispose();
				tblRecent = null;
			}
		}
	}
}
