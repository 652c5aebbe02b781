/*
 * Signs in through the running Mac app, then logs out from the You tab's context menu. It then
 * checks every place the session was held. Before logout it captures the push player's id, the
 * user id, the refresh token and the server's revocation count. It also changes one device setting
 * and one user setting so their reset can be observed. After logout it checks the local token,
 * profile and settings. It then asks the test server directly whether the old refresh token still
 * works and what the player's user tag holds. Last, it presses Back and expects the sign-in screen
 * to stay.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.Tests.Core;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Logging out from the You tab's menu, clicked through the views: the push service's player,
    /// registered at the sign-in with the user's reference, loses its user; the refresh token is
    /// revoked; the user's settings are gone; and the sign-in stays: Back does not return to the
    /// previous user's screens, and the tabs don't work on it.
    /// </summary>
    public class LogoutTests
    {
        /// <summary>
        /// A client aimed at the test server's API, used outside the app to inspect server state.
        /// </summary>
        private static readonly HttpClient Server = new HttpClient { BaseAddress = new System.Uri(CoreTestServices.ApiUrl) };

        /// <summary>
        /// Reads the player record as JSON, blocking until the reply arrives.
        /// </summary>
        private static JsonNode Player(string id) => JsonNode.Parse(Server.GetStringAsync($"v1/players/{id}?appId=x").Result);

        [Fact]
        public void LogoutFromTheYouTabClearsTheSessionAndShowsTheSignIn()
        {
            using var app = new MacApp();
            app.SignIn();
            var playerId = app.WaitFor(() => Mvx.IoCProvider.Resolve<IDeviceSettings>().OneSignalPlayerId, "the player");
            var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile.UserId;
            // The user tag is set some time after sign-in, so the test polls for it. The external
            // user id must then match as well.
            app.WaitUntil(() => (string)Player(playerId)["tags"]?["userRef"] == userId, "the player's user tag");
            Assert.Equal(userId, (string)Player(playerId)["external_user_id"]);
            var refreshToken = Mvx.IoCProvider.Resolve<ITokenStorage>().Get().Result.Value.RefreshToken;
            // Revocations are counted before logout, so the later comparison needs a new request.
            var revoked = ServerLog.Count(@"POST \S+/connect/revocation ");

            var window = app.Window;
            app.OpenYou();
            var settings = Mvx.IoCProvider.Resolve<IDeviceSettings>();
            // Both settings are given non-default values so their reset can be checked below:
            // VersionSkipped no longer "17.0.0", and the multiplier back to 1.0.
            app.OnMainThread(() => settings.VersionSkipped = "17.0.0");
            var userSettings = Mvx.IoCProvider.Resolve<IUserSettingsService>();
            app.OnMainThread(() => userSettings.FullWidthScoreScrollSpeedMultiplier = 0.3);

            app.Click(window.BtnContextMenu);
            app.Pick("Logout");

            var login = app.WaitForViewModel<CustomLoginViewModel>();
            Assert.Null(Mvx.IoCProvider.Resolve<ITokenStorage>().Get().Result);
            Assert.Null(Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile);
            Assert.NotEqual("17.0.0", settings.VersionSkipped);
            // On the sign-in screen the You tab button is disabled.
            Assert.False(app.Read(() => window.BtnTabYou.Enabled));
            Assert.Equal(1.0, userSettings.FullWidthScoreScrollSpeedMultiplier);

            Assert.True(ServerLog.Count(@"POST \S+/connect/revocation ") > revoked);
            // Sending the old refresh token straight to connect/token must now be refused with
            // 400.
            var refreshed = Server.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token", ["refresh_token"] = refreshToken, ["client_id"] = "mac"
            })).Result;
            Assert.Equal(HttpStatusCode.BadRequest, refreshed.StatusCode);
            // The player keeps a userRef tag, but its value must be an empty string.
            Assert.Equal("", (string)Player(playerId)["tags"]?["userRef"]);

            // Segment 0 is Back. After half a second the sign-in view model must still be the
            // current one.
            app.OnMainThread(() => window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(window.SegmentControlBackForward);
            Thread.Sleep(500);
            Assert.Same(login, app.CurrentViewModel);
        }
    }
}
