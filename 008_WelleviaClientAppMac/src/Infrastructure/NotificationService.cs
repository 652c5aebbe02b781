using Wellevia.ClientApp.Core.ViewModels.Billing;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Controls.Fonts;
using Wellevia.Hwid;
using Serilog;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class NotificationService : BaseApiBasedNotificationService
    {  
        /// <summary>
        /// Permissions are never asked here; no prompt is shown.
        /// </summary>
        public override void AskPermissionsIfNeeded()
        {           
        }
    }
}
