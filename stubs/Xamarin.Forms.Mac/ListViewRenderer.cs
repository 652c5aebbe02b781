// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a ListView shown in an NSTableView of one column inside an
// NSScrollView; the table reloads when the items change (no cells are drawn here).
using System.ComponentModel;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ListViewRenderer : ViewRenderer<ListView, NSTableView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;

			if (Control == null)
			{
				var scrollView = new NSScrollView();
				var tableView = new NSTableView();
				tableView.AddColumn(new NSTableColumn("1"));
				scrollView.DocumentView = tableView;
				AddSubview(scrollView);
				SetNativeControl(tableView);
			}
			Control.ReloadData();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == ItemsView<Cell>.ItemsSourceProperty.PropertyName && Control != null)
				Control.ReloadData();
		}
	}
}
