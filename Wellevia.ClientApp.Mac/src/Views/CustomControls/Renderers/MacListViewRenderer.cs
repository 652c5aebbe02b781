/*
 * On the renderer's first element, makes the list's scrollers hide automatically and gives the
 * table's clip view a fully transparent background.
 */
using System.Linq;
using AppKit;
using Xamarin.Forms.Platform.MacOS;
using ListView = Xamarin.Forms.ListView;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class MacListViewRenderer : ListViewRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement == null)
				ApplyListViewLook(Control);
		}

		private void ApplyListViewLook(NSTableView nsTableView)
		{
			var nsScrollView = NativeView.Subviews.FirstOrDefault(v => v is NSScrollView) as NSScrollView;
			if (nsScrollView != null)
				nsScrollView.AutohidesScrollers = true;

			if (nsTableView?.EnclosingScrollView?.ContentView is NSClipView clipView)
			{
				// All four components are zero: black at alpha 0, so no color is drawn.
				var backgroundColor = NSColor.FromDeviceRgba(0, 0, 0, 0);
				clipView.BackgroundColor = backgroundColor;
			}
		}
	}
}
