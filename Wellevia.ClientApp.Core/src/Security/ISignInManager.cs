/*
 * Sign-in flows that sit above the authentication layer: login or social signup with a chosen
 * AuthenticationMode, with the option to hook a subscription to the account; login from an auth
 * token and a provider string; a NavLink set up for after authentication; and an auto profile
 * created or logged into from a receipt, which reports success as a bool.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Security
{
    public interface ISignInManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task LoginWith(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task SocialSignup(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task LoginWithAuthToken(string authToken, string provider);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitPostAuthLink(NavLink navLink);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> CreateOrLoginAutoProfile(ReceiptModel receipt);
    }
}
