using System.Threading;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Platform.Contracts.Profiles;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Multi-login: another device opening a score of the same user reaches the open viewer.
    /// </summary>
    public class ViewerMultiloginTests
    {
        [Fact]
        public void AScoreOpenedOnAnotherDeviceSendsTheNoticeToTheOpenViewerWhichCloses()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            // The hub connection is kept for the process (static); an earlier app of this test run left its own.
            app.Read(() => Mvx.IoCProvider.Resolve<IHubService>()).CloseConnectionAsync().Wait();
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000003-0000-0000-0000-000000002400", Wellevia.Shared.LinkType.Edition)));
            var page = ScoreViewerTests.OpenPart(app, "PIANO");
            // The viewer's session (naming its hub connection) is opened.
            ServerLog.WaitUntilQuiet();

            // Ben opens a score on his tablet: the server tells this device, which says so and closes the score.
            var sessions = app.Read(() => Mvx.IoCProvider.Resolve<IScoreSessionService>());
            var asked = ServerLog.Count(@"GET \S+/v3/scoresessions/editiontitle/");
            Assert.True(sessions.OpenScoreSession(new ScoreSessionLimitResponseModel { DeviceId = "bens-tablet", DeviceName = "Ben's tablet", CurrentInstrumentId = app.Read(() => page.ResourceId) }).Result);
            // The notice names the part the other device opened; the viewer asks for its title.
            app.WaitUntil(() => ServerLog.Count(@"GET \S+/v3/scoresessions/editiontitle/") > asked, "the notice of the other device");
            // The viewer checks the sessions again for about 30 seconds before it gives way.
            Thread.Sleep(20000);
            app.WaitUntil(() => app.Log.Contains("Dialog \"Ben's tablet\""), "the other device's name shown");
            app.WaitUntil(() => !(app.CurrentViewModel is FormsScoreViewerViewModel), "the score closed");
        }
    }
}
