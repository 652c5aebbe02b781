namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	partial class StripView
	{
		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand btnNext { get; set; }


		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand btnPrev { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSCollectionView collectionView { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lbl { get; set; }


		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblViewAll { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (lbl != null)
			{
				lbl.Dispose();
				lbl = null;
			}
			if (lblViewAll != null)
			{
				lblViewAll.Dispose();
				lblViewAll = null;
			}
			if (collectionView != null)
			{
				collectionView.Dispose();
				collectionView = null;
			}
			if (btnPrev != null)
			{
				btnPrev.Dispose();
				btnPrev = null;
			}
			if (btnNext != null)
			{
				btnNext.Dispose();
				btnNext = null;
			}
		}
	}
}
