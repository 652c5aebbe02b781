using System.Collections.Generic;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.IapService
{
    /// <summary>
    /// The in-app purchase products the user holds no subscription to; a platform registers it
    /// where its store tells them apart.
    /// </summary>
    public interface IIapService
    {
        IList<InAppBillingProduct> UnsubscribedProducts { get; }
    }
}
