using System.Linq;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Recently played: the parts the user opened, on the You screen.
    /// </summary>
    public class RecentlyPlayedTests
    {
        [Fact]
        public void PartsOpenedAreListedInRecentlyPlayedNewestFirstAndTheSearchFieldFiltersThem()
        {
            using var app = new MacApp();
            ScoreViewerTests.OpenPart(app, "VIOLIN I");
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            ScoreViewerTests.OpenPart(app, "CELLO");

            // The tracking goes up with the sync at the logout; signed in again, the You screen's Recently played lists the parts.
            app.OpenYou();
            ServerLog.WaitUntilQuiet();
            app.Click(app.Read(() => app.Window.BtnContextMenu));
            app.Pick("Logout");
            app.SignIn();
            var recent = app.OpenFromYouMenu<RecentlyItemsViewModel>(UserTabType.Activity);
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount >= 2, "the parts played");
            Assert.Equal(new[] { "pt-mozart-525-vc", "pt-mozart-525-vn1" }, app.Read(() => recent.Items.Take(2).Select(item => item.Item.Link.ResourceRef).ToArray()));

            var search = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            app.Type(app.Read(() => search.TextField), "Partita");
            app.WaitUntil(() => recent.Items.Count == 0, "no part of a Partita played");
            app.Type(app.Read(() => search.TextField), "Nachtmusik");
            app.WaitUntil(() => recent.Items.Count >= 2, "the Nachtmusik parts again");
        }
    }
}
