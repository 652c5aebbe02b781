namespace Wellevia.ClientApp.Mac.Views.Search
{
	partial class SearchResultsView
	{
		[global::Foundation.Outlet]
		private AppKit.NSTableView tblMusic { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (tblMusic != null)
			{
				tblMusic.Dispose();
				tblMusic = null;
			}
		}
	}
}
