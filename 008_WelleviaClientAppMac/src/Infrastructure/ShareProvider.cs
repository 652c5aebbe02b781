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
        /// Shows the system sharing picker anchored at a point in the source view, offering the
        /// file path and the share text.
        /// </summary>
        public void Share(ShareModel shareModel)
        {
            var items = new NSObject[] { NSObject.FromObject(shareModel.FilePath), NSObject.FromObject(new NSString(shareModel.ShareText)) };

            var picker = new NSSharingServicePicker(items);

            picker.DidChooseSharingService += PickerOnDidChooseSharingService;

            // A zero-size rectangle anchors the picker at a single point, on the view's min-Y
            // edge.
            picker.ShowRelativeToRect(new CoreGraphics.CGRect(new CoreGraphics.CGPoint(shareModel.SourceRectangle.X, shareModel.SourceRectangle.Y), new CoreGraphics.CGSize(0, 0)), shareModel.SourceView, NSRectEdge.MinYEdge);


            // Local function so it can capture the picker and unsubscribe itself after the first
            // choice.
            void PickerOnDidChooseSharingService(object s, NSSharingServicePickerDidChooseSharingServiceEventArgs e)
            {
                var snack = Mvx.IoCProvider.Resolve<ICrossSnackbar>();
                snack.Snack("Success", "Share completed", 1000);
                picker.DidChooseSharingService -= PickerOnDidChooseSharingService;
            }
        }
    }
}
