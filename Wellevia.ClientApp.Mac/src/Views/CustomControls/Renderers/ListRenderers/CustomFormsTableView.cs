/*
 * Table view that stores a table source passed in through a write-only property and hands
 * mouse-down events straight to the base table view.
 */
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.ListRenderers
{
	public class CustomFormsTableView : NSTableView
	{
		private const string LISTVIEW_DATA_SOURCE_CLICK_HANDLER_NAME = "OnRowClicked";
		private NSTableViewSource tableViewSource;

		public NSTableViewSource SourceInstance
		{
			set => this.tableViewSource = value;
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
		}
	}
}
