/*
 * Fills the two outlets once the view loads: the label gets a fixed message in the gray system
 * font, and the icon gets an image looked up by name. Both outlets are used without a null check,
 * so they must be connected before the view loads. Releasing disposes both and clears them.
 */
using Foundation;
using AppKit;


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
            // The base load runs first, and only then are the outlets filled.
            base.ViewDidLoad();

            // Do any additional setup after loading the view.
            noInternetLabel.AttributedStringValue = new NSAttributedString("PRINTING IS DISABLED WHILE OFFLINE.", font: NSFont.SystemFontOfSize(NSFont.SystemFontSize), foregroundColor: NSColor.Gray);
            // NSImage.ImageNamed returns null when no image of that name is found, which leaves
            // the icon empty.
            noInternetIcon.Image = NSImage.ImageNamed(Wellevia.ClientApp.Mac.Helpers.ButtonIcons.NoInternet);
        }

        [Outlet]
        NSImageView noInternetIcon { get; set; }

        [Outlet]
        NSTextField noInternetLabel { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second call does nothing.
        /// </summary>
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
