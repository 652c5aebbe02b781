using System;
using System.Linq;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources
{
    /// <summary>
    /// Table view whose scrolling can be stopped where it is, so rows can change under it without
    /// a running scroll carrying on over them.
    /// </summary>
    [Register(nameof(WelleviaTableView))]
    public class WelleviaTableView : NSTableView
    {
        public WelleviaTableView()
        {
        }

        public WelleviaTableView(IntPtr handle) : base(handle)
        {
        }

        public WelleviaTableView(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Pins the clip view at its current position, which ends any scroll in progress.
        /// </summary>
        public void StopScrolling()
        {
            var scrollView = EnclosingScrollView;
            if (scrollView == null)
                return;
            scrollView.ContentView.ScrollToPoint(scrollView.ContentView.Bounds.Location);
            scrollView.ReflectScrolledClipView(scrollView.ContentView);
        }

        /// <summary>
        /// Stops the scrolling of the tables nested in this table's rows (a part's movements).
        /// </summary>
        public void StopNavigationPartsScrolling()
        {
            foreach (var nested in Subviews.SelectMany(row => row.Subviews).SelectMany(Descendants).OfType<WelleviaTableView>())
                nested.StopScrolling();
        }

        private static System.Collections.Generic.IEnumerable<NSView> Descendants(NSView view)
        {
            yield return view;
            foreach (var child in view.Subviews.SelectMany(Descendants))
                yield return child;
        }
    }
}
