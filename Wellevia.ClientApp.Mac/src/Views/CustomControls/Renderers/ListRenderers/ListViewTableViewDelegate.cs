/*
 * Watches the KDA list's scroll view and writes its scroll offset into the element's KDA view
 * state when the user live-scrolls upward. The constructor captures the renderer's table, element
 * and data source, then registers notification observers on the scroll view and its clip view;
 * Dispose removes every observer it holds. Because the constructor reads Control, Element and
 * ScrollViewControl, it must run after the renderer has both its element and its native view.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.ListRenderers
{
	public class ListViewTableViewDelegate : NSTableViewDelegate
	{
		private readonly KdaListViewRenderer _renderer;
		private readonly NSTableView _control;
		private readonly Xamarin.Forms.ListView _element;
		private NSTableViewSource _source;
		private NSObject _boundsChangeObserver;
		private IKdaViewState _kdaViewState;
		private NSObject _willSttartLiveScrollObserver;
		private NSObject _didLiveScrollObserver;

		public ListViewTableViewDelegate(KdaListViewRenderer renderer)
		{
			_renderer = renderer;
			_control = _renderer.Control;
			_element = _renderer.Element;
			_source = (NSTableViewSource)_control.DataSource;

			_kdaViewState = _element.HasKdaViewState();

			_boundsChangeObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSViewBoundsDidChangeNotification"), BoundsDidChangeNotification, _renderer.ScrollViewControl.ContentView);
			_didLiveScrollObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSScrollViewDidLiveScroll"), Scrolled, _renderer.ScrollViewControl);
		}

		private void Scrolled(NSNotification obj)
		{
		}

		public void BoundsDidChangeNotification(NSNotification notification)
		{
			// The previous bounds come from the notification's user info; a notification without a
			// clip view or without that key is ignored.
			if (notification.Object is NSClipView clipView && notification.UserInfo.TryGetValue(new NSString("NSViewPreviousBoundsKey"), out var result) && result is NSValue value)
			{
				var newBounds = new CGRect(clipView.Bounds.Location, clipView.Bounds.Size);
				var previousBounds = value.CGRectValue;
				// Only live scrolling with a nonzero horizontal origin and a smaller Y than before
				// passes: Y going from 200 to 150 sends the new position, while 150 to 200 sends
				// nothing.
				if (_renderer.ScrollViewControl.LiveScrolling && newBounds.X != 0 && (newBounds.Y < previousBounds.Y))
				{
					var isScrollingUp = previousBounds.Y > newBounds.Y;
					if (isScrollingUp)
					{
						SendScrollEvent(clipView.Bounds.Location);
					}
				}
			}
		}


		private void SendScrollEvent(CGPoint position)
		{
			// Changed becomes false only when the position is empty, that is at (0, 0).
			_kdaViewState.ViewOffset = new System.Drawing.PointF((float)position.X, (float)position.Y);
			_kdaViewState.Changed = !position.IsEmpty;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_boundsChangeObserver != null)
				{
					NSNotificationCenter.DefaultCenter.RemoveObserver(_boundsChangeObserver);
					_boundsChangeObserver.Dispose();
					_boundsChangeObserver = null;
				}
				if (_didLiveScrollObserver != null)
				{
					NSNotificationCenter.DefaultCenter.RemoveObserver(_didLiveScrollObserver);
					_didLiveScrollObserver.Dispose();
					_didLiveScrollObserver = null;
				}
				if (_willSttartLiveScrollObserver != null)
				{
					NSNotificationCenter.DefaultCenter.RemoveObserver(_willSttartLiveScrollObserver);
					_willSttartLiveScrollObserver.Dispose();
					_willSttartLiveScrollObserver = null;
				}
			}

			base.Dispose(disposing);
		}
	}
}
