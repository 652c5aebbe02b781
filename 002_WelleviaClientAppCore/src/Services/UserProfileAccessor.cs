using IdentityModel.Client;
using MvvmCross;
using Newtonsoft.Json;
using WelleVia.Api.Services;
using Wellevia.ApiContract.Responses;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Has no members of its own; everything it offers comes from the interface declaration.
    /// </summary>
    public class UserProfileAccessor : IUserProfileAccessor
    {
    }
}
