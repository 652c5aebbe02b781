#pragma warning disable 1591

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Foundation.Register ("CountryCodeListView")]
	partial class CountryCodeListView
	{
		[Foundation.Outlet]
		AppKit.NSView searchViewPlaceholder { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.TableSources.WelleviaTableView tableView { get; set; }

		[Foundation.Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewContent { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (searchViewPlaceholder != null) {
				searchViewPlaceholder.Dispose ();
				searchViewPlaceholder = null;
			}

			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}

			if (viewContent != null) {
				viewContent.Dispose ();
				viewContent = null;
			}
		}
	}
}
