using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Base
{
    public abstract partial class BaseScrollViewWithPaging : NSScrollView
    {
        /// <summary>
        /// Raised with an array of positions, as a page scroll ends.
        /// </summary>
        public event EventHandler<ScrollPosition[]> Scrolled;

        // null = not determined / enough dead zone
        private bool? _isScrollingHorizontally = null;

        /// <summary>
        /// Gives the horizontal offset of the clip view's frame, not of its bounds.
        /// </summary>
        protected nfloat CurrentScrollPosition
        {
            get { return this.ContentView.Frame.X; }
        }

        #region Constructors

        public BaseScrollViewWithPaging(CGRect frameRect)
            : base(frameRect)
        {
            Initialize();
        }

        protected BaseScrollViewWithPaging(NSObjectFlag t)
            : base(t)
        {
            Initialize();
        }

        protected internal BaseScrollViewWithPaging(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        public BaseScrollViewWithPaging()
        {
            Initialize();
        }

        public BaseScrollViewWithPaging(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            // So we get notified when a clip view sent a changing content view region
            this.ContentView.PostsBoundsChangedNotifications = true;
            // Every bounds change resets the direction lock, so the next wheel event decides the
            // direction again.
            NSView.Notifications.ObserveBoundsChanged(this.ContentView, HandleEventHandler);
        }

        #region Mouse Events

        /// <summary>
        /// Wheel events are passed on only while the gesture is locked as horizontal. For example,
        /// DeltaX 3 and DeltaY 1 pass, while DeltaX 0.05 with DeltaY 0 is dropped as too small.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            if (!_isScrollingHorizontally.HasValue)
            {
                // spin up until we break either threshold
                _isScrollingHorizontally = Math.Abs(theEvent.DeltaX) >
                                           Math.Abs(theEvent.DeltaY) &&
                                           Math.Abs(theEvent.DeltaX) > 0.1;
            }
            if (_isScrollingHorizontally.Value)
            {
                base.ScrollWheel(theEvent);
            }
            else
            {
                // A dropped event scrolls nothing, so no bounds change resets the lock; the next
                // event decides the direction again.
                _isScrollingHorizontally = null;
            }
        }

        #endregion

        #region NSView Events

        private void HandleEventHandler(object sender, NSNotificationEventArgs e)
        {
            _isScrollingHorizontally = null;
        }

        /// <summary>
        /// Left empty, so the scrollers are not updated from the clip view when it scrolls.
        /// </summary>
        public override void ReflectScrolledClipView(NSClipView cView)
        {
        }

        public void ScrollPageForward()
        {
            CGPoint scrollPoint = CenteredScrollPoint(ContentView);

            scrollPoint.X = ContentView.Bounds.X + ContentView.Frame.Width;

            ScrollToPosition(scrollPoint);
        }

        public void ScrollPageBackward()
        {
            var scrollPoint = CenteredScrollPoint(ContentView);

            scrollPoint.X = ContentView.Bounds.X - ContentView.Frame.Width;

            ScrollToPosition(scrollPoint);
        }

        /// <summary>
        /// The bounds origin is set directly, within the document, and then handed to
        /// ReflectScrolledClipView, which does nothing here; Scrolled tells where it stands.
        /// </summary>
        private void ScrollToPosition(CGPoint scrollPoint)
        {
            var end = (ContentView.DocumentView?.Frame.Width ?? 0) - ContentView.Bounds.Width;
            scrollPoint.X = (nfloat)Math.Max(0, Math.Min(scrollPoint.X, end));
            ContentView.SetBoundsOrigin(scrollPoint);
            ReflectScrolledClipView(ContentView);
            Scrolled?.Invoke(this, new[] { scrollPoint.X <= 0 ? ScrollPosition.Start : scrollPoint.X >= end ? ScrollPosition.End : ScrollPosition.SomwhereInTheMiddle });
        }

        /// <summary>
        /// The bounds origin at which the document view sits centred in the clip view.
        /// </summary>
        private static CGPoint CenteredScrollPoint(NSClipView clipView)
        {
            var document = clipView.DocumentView?.Frame ?? CGRect.Empty;
            var visible = clipView.Bounds;
            return new CGPoint(document.X + (document.Width - visible.Width) / 2, document.Y + (document.Height - visible.Height) / 2);
        }

        #endregion

        #endregion
    }
}
