/*
 * Shows the macOS sharing picker for a link and its text from the main window, or returns false
 * when there is no main window.
 */
using AppKit;
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class ShareProvider : IShareProvider
    {
        /// <summary>
        /// Shows the system sharing picker anchored at a point in the main window, offering the
        /// link and the share text.
        /// </summary>
        public bool Share(ShareModel shareModel)
        {
            // The text falls back from Message to Title to an empty string, so a null never
            // reaches NSString.
            var items = new NSObject[] { NSObject.FromObject(shareModel.Link), NSObject.FromObject(new NSString(shareModel.Message ?? shareModel.Title ?? string.Empty)) };
            var sourceView = NSApplication.SharedApplication.MainWindow?.ContentView;
            if (sourceView == null)
                return false;

            var picker = new NSSharingServicePicker(items);

            picker.DidChooseSharingService += PickerOnDidChooseSharingService;

            // A zero-size rect at the centre of the content view anchors the picker there.
            picker.ShowRelativeToRect(new CoreGraphics.CGRect(new CoreGraphics.CGPoint(sourceView.Bounds.GetMidX(), sourceView.Bounds.GetMidY()), new CoreGraphics.CGSize(0, 0)), sourceView, NSRectEdge.MinYEdge);


            void PickerOnDidChooseSharingService(object s, NSSharingServicePickerDidChooseSharingServiceEventArgs e)
            {
                picker.DidChooseSharingService -= PickerOnDidChooseSharingService;
            }

            // True means only that the picker was shown, not that anything was shared; the handler
            // just unsubscribes once a service is chosen.
            return true;
        }
    }
}
