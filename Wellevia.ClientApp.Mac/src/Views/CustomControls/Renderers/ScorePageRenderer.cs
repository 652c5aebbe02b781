/*
 * Registered as the renderer for ScorePage. It keeps a reference to the page, and while the view
 * is visible an app-local key-down monitor turns arrow keys into the page's move-left, move-right
 * and vertical-move calls. When the view disappears, the monitor is removed and the FFImageLoading
 * memory cache is cleared, so each appearance installs one fresh monitor.
 */
using AppKit;
using FFImageLoading;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.Views;
using SkiaSharp.Views.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ScorePage), typeof(Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.ScorePageRenderer))]

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    public class ScorePageRenderer : PageRenderer
    {
        //                         <--       -->      FIG DOWN     FIG UP
        const uint LeftArrow = 123, RightArrow = 124, DownArrow = 125, UpArrow = 126;
        private ScorePage _scorePage;
        private NSObject _keyboardEventHandler;

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);
            // Only the first attach, with no previous element, captures the page; `as` leaves
            // _scorePage null if the element is not a ScorePage.
            if (e.OldElement != null || Element == null)
                return;

            _scorePage = Element as ScorePage;
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // The null check stops a second ViewDidAppear without a disappear in between from
            // stacking a second monitor.
            if (_keyboardEventHandler == null)
            {
                _keyboardEventHandler = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, (theEvent) =>
                {
                    // Up and Down both go to the same vertical-move call; other keys are left
                    // alone.
                    if (theEvent.KeyCode == LeftArrow)
                        _scorePage.HandleMoveLeftInput();

                    else if (theEvent.KeyCode == RightArrow)
                        _scorePage.HandleMoveRightInput();

                    else if (theEvent.KeyCode == DownArrow || theEvent.KeyCode == UpArrow)
                        _scorePage.HandleMoveVerticallyInput();

                    // Returning the event rather than null lets it continue through normal
                    // dispatch after an arrow has been handled.
                    return theEvent;
                });
            }
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            if (_keyboardEventHandler != null)
            {
                // The token returned by AddLocalMonitorForEventsMatchingMask is handed back here
                // and then cleared, so the next appearance installs a new monitor.
                NSEvent.RemoveMonitor(_keyboardEventHandler);
                _keyboardEventHandler = null;
            }
            ImageService.Instance.InvalidateMemoryCache();
        }
    }
}
