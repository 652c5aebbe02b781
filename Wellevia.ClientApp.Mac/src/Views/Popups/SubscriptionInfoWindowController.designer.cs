using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register("SubscriptionInfoWindowController")]
    public partial class SubscriptionInfoWindowController
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
