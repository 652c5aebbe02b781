namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    partial class UploadCollectionCellView
    {
        [global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand clickAreaContextMenu { get; set; }


		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand coverContainer { get; set; }


		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ImageFillAspectView imgContextMenu { get; set; }


		[global::Foundation.Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView imgCover { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSImageView instrumentImageView1 { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSImageView instrumentImageView2 { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSImageView instrumentImageView3 { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblDescription { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblInstruments { get; set; }


		[global::Foundation.Outlet]
		private AppKit.NSTextField lblTitle { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}
			if (lblDescription != null)
			{
				lblDescription.Dispose();
				lblDescription = null;
			}
			if (instrumentImageView1 != null)
			{
				instrumentImageView1.Dispose();
				instrumentImageView1 = null;
			}
			if (instrumentImageView2 != null)
			{
				instrumentImageView2.Dispose();
				instrumentImageView2 = null;
			}
			if (instrumentImageView3 != null)
			{
				instrumentImageView3.Dispose();
				instrumentImageView3 = null;
			}
			if (lblInstruments != null)
			{
				lblInstruments.Dispose();
				lblInstruments = null;
			}
			if (imgCover != null)
			{
				imgCover.Dispose();
				imgCover = null;
			}
			if (coverContainer != null)
			{
				coverContainer.Dispose();
				coverContainer = null;
			}
			if (imgContextMenu != null)
			{
				imgContextMenu.Dispose();
				imgContextMenu = null;
			}
			if (clickAreaContextMenu != null)
			{
				clickAreaContextMenu.Dispose();
				clickAreaContextMenu = null;
			}
		}
	}
}
