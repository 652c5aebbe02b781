using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.Tests.Core;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The push service's player at sign-in, and the log-out from the You tab: the refresh token
    /// revoked, the player's user removed.
    /// </summary>
    public class PushLogoutTests
    {
        private static readonly HttpClient Server = new HttpClient { BaseAddress = new System.Uri(CoreTestServices.ApiUrl) };

        private static JsonNode Player(string id) => JsonNode.Parse(Server.GetStringAsync($"v1/players/{id}?appId=x").Result);

        [Fact]
        public void AtSignInThePlayerIsRegisteredWithTheUsersReference()
        {
            using var app = new MacApp();
            app.SignIn();
            var playerId = app.WaitFor(() => Mvx.IoCProvider.Resolve<IDeviceSettings>().OneSignalPlayerId, "the player");
            var userId = Mvx.IoCProvider.Resolve<ClientApp.Core.Services.IUserProfileManager>().Profile.UserId;
            app.WaitUntil(() => (string)Player(playerId)["tags"]?["userRef"] == userId, "the player's user tag");
            Assert.Equal(userId, (string)Player(playerId)["external_user_id"]);
        }

        [Fact]
        public void LogoutRevokesTheRefreshTokenAndTakesTheUserOffThePlayer()
        {
            using var app = new MacApp();
            app.SignIn();
            var playerId = app.WaitFor(() => Mvx.IoCProvider.Resolve<IDeviceSettings>().OneSignalPlayerId, "the player");
            var refreshToken = Mvx.IoCProvider.Resolve<ITokenStorage>().Get().Result.Value.RefreshToken;
            var revoked = ServerLog.Count(@"POST \S+/connect/revocation ");

            var you = app.OpenYou();
            app.Click(app.Window.BtnContextMenu);
            app.Pick("Logout");
            app.WaitForViewModel<CustomLoginViewModel>();

            Assert.True(ServerLog.Count(@"POST \S+/connect/revocation ") > revoked);
            var refreshed = Server.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token", ["refresh_token"] = refreshToken, ["client_id"] = "mac"
            })).Result;
            Assert.Equal(HttpStatusCode.BadRequest, refreshed.StatusCode);
            Assert.Equal("", (string)Player(playerId)["tags"]?["userRef"]);
        }
    }
}
