/*
 * Adjusts the platform list view for the KDA list. On its first attach it restyles the first
 * cell's placeholder and the first column's header text in white. Whenever the items source
 * changes, it has the table remeasure every row with animation turned off.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using KdaViewer;
using ListView = Xamarin.Forms.ListView;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.ListRenderers
{
	public class KdaListViewRenderer : ListViewRenderer
	{
		private const string TYPE_OF_XAMARIN_LISTVIEW_DATA_SOURCE = "Xamarin.Forms.Platform.MacOS.ListViewDataSource";
		private const string TYPE_OF_XAMARIN_TABLE_HEADER_VIEW = "Xamarin.Forms.Platform.MacOS.CustomNSTableHeaderView";
		private const string TABLE_FIRST_COLUMN_IDENTIFIER = "1";

		/// <summary>
		/// Takes the first scroll view among the native view's subviews; First throws if there is
		/// none.
		/// </summary>
		public NSScrollView ScrollViewControl => NativeView.Subviews.First(v => v is NSScrollView) as NSScrollView;

		protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
		{
			base.OnElementChanged(e);

			// Runs only when the renderer gets its first element, not when an element is replaced.
			if (e.NewElement != null && e.OldElement == null)
			{
				// Asks the table for the view of row 0 in the first column, creating it if needed;
				// First throws if that view holds no cell view.
				if (Control.GetView(Control.TableColumns()[0], 0, true).SubviewsOfType<NSTableCellView>().First() is NSTableCellView cellView)
				{
					var attrs = new NSStringAttributes()
								{
									ForegroundColor = NSColor.White
								};
					cellView.TextField.PlaceholderAttributedString = new NSAttributedString("COMFIRST OPEN", attrs);
					cellView.UpdateTrackingAreas();
				}

				// Searches the main window for the header text field whose title is the first
				// column identifier. The result is null if none matches or there is no main
				// window, and the null check below skips it.
				var viewFor = NSApplication.SharedApplication.MainWindow?.ContentView;

				var headerView = viewFor?.SubviewsOfType<NSTextField>
										 ().FirstOrDefault(tf => tf.Cell.Title == TABLE_FIRST_COLUMN_IDENTIFIER);
				if (headerView != null)
				{
					var attrs = new NSStringAttributes()
								{
									ForegroundColor = NSColor.White,
									Font = headerView.Cell.Font
								};
					headerView.Cell.AttributedStringValue = new NSAttributedString("COMFIRST OPEN", attrs);
					// Unlike the header lookup above, First throws here if no subview carries the
					// first column identifier.
					var firstColumnView = viewFor.SubviewsOfType<NSView>().First(_ => _.Identifier == TABLE_FIRST_COLUMN_IDENTIFIER);
					firstColumnView.UpdateTrackingAreas();
					firstColumnView.NeedsDisplay = true;
				}
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == nameof(KdaListView.ItemsSource))
			{
				UpdateHeightOfAllRowsWithoutAnimation();
			}
		}

		private void UpdateHeightOfAllRowsWithoutAnimation()
		{
			// Grouping the changes with a zero duration applies the new row heights at once
			// instead of animating them.
			NSAnimationContext.BeginGrouping();

			NSAnimationContext.CurrentContext.Duration = 0f;

			for (nint i = 0; i < Control.RowCount; i++)
			{
				Control.NoteHeightOfRowsWithIndexesChanged(NSIndexSet.FromIndex(i));
			}

			NSAnimationContext.EndGrouping();
		}
	}
}
