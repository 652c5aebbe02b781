using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Utils;


namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// A fixed notice shown in place of printing when there is no connection.
    /// </summary>
    [Register("NoInternetPrintView")]
    public class NoInternetPrintView : NSViewController
    {
        public NoInternetPrintView()
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Do any additional setup after loading the view.
            noInternetLabel.AttributedStringValue = new NSAttributedString("PRINTING IS DISABLED WHILE OFFLINE.", font: Theme.DefaultBaseFont, foregroundColor: Theme.Gray3);
            noInternetIcon.Image = LocalImageExtension.NoInternetImage();
        }

        [Outlet]
        NSImageView noInternetIcon { get; set; }

        [Outlet]
        NSTextField noInternetLabel { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (noInternetIcon != null)
            {
                noInternetIcon.Dispose();
                noInternetIcon = null;
            }

            if (noInternetLabel != null)
            {
                noInternetLabel.Dispose();
                noInternetLabel = null;
            }
        }
    }
}
