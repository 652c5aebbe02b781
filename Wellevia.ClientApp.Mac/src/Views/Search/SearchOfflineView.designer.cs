namespace Wellevia.ClientApp.Mac.Views.Search
{
	partial class SearchOfflineView
    {
        [global::Foundation.Outlet]
		private AppKit.NSView viewOfflineContainer { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (viewOfflineContainer != null)
			{
				viewOfflineContainer.Dispose();
				viewOfflineContainer = null;
			}
		}
	}
}
