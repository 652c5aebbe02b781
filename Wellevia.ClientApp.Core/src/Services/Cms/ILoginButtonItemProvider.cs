/*
 * Supplies login and sign-up button items, each list built for whether a subscription should be
 * hooked to the account.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models.Cms;

namespace Wellevia.ClientApp.Core.Services.Cms
{
    public interface ILoginButtonItemProvider
    {
        IList<LoginButtonItem> GetLoginButtonItems(bool shouldHookSubscriptionToAccount);
        IList<LoginButtonItem> GetSignUpButtonItems(bool shouldHookSubscriptionToAccount);
    }
}
