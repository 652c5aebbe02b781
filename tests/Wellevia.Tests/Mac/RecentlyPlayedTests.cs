/*
 * Creates an upload through the API and opens it from the uploads list, then plays two parts of
 * one edition so the activity tracking holds them. A logout and a new sign-in carry the tracking
 * to the server. The test then checks the You screen's uploads strip, the Recently played list and
 * its search filter. Finally it opens the upload again from its tile and removes it through the
 * API.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Platform.Contracts.Profiles;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Recently played: the parts the user opened, on the You screen, and the upload opened, on its
    /// strip, whose tile opens it again.
    /// </summary>
    public class RecentlyPlayedTests
    {
        [Fact]
        public void PartsOpenedAreListedInRecentlyPlayedNewestFirstAndTheSearchFieldFiltersThem()
        {
            using var app = new MacApp();
            app.SignIn();
            // An upload of one page, opened from You > Uploads by a click on its row.
            var api = Mvx.IoCProvider.Resolve<IPlatformInvoke<IUploadApi>>();
            // Six hex digits of a new GUID make the title unique on each run, so the tile's title
            // matches only this upload.
            var title = "Etude " + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            var upload = api.Invoke2(a => a.CreateFile(new UserFileCreateModel { Title = title })).Result.Id;
            // The content is a minimal one-page PDF body written as ASCII bytes.
            api.Invoke2(a => a.UploadFileContent(upload, new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj << /Type /Page >> endobj\n%%EOF\n")), default)).Wait();
            var uploads = app.OpenFromYouMenu<UserUploadsViewModel>(UserTabType.Uploads);
            var rows = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => uploads.Items.Any(item => item.Id == upload), "the upload's row");
            // The row index comes from the upload's position in the view model's items, so the
            // table's rows are taken to follow that order.
            app.Click(app.Part<NSView>(app.Read(() => rows.GetView(0, uploads.Items.ToList().FindIndex(item => item.Id == upload), true)), "contentView"));
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            // Both conditions are needed because the viewer's view model comes up before the page
            // has loaded the upload's resource.
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == upload, "the upload in the viewer");
            // Already signed in and past the login, OpenPart skips the carousel and only picks the
            // part on this edition's page.
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            ScoreViewerTests.OpenPart(app, "VIOLIN I");
            // The edition is opened again so CELLO is played after VIOLIN I; newest first, the
            // check below expects the cello part before the first violin part.
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            ScoreViewerTests.OpenPart(app, "CELLO");

            // The tracking goes up with the sync at the logout; signed in again, the You screen's strip shows the upload's tile
            // under "Your uploads", whose View all opens the uploads, and its Recently played lists the parts.
            app.OpenYou();
            // Waiting for the server log to go quiet lets requests still in flight finish before
            // the logout's sync.
            ServerLog.WaitUntilQuiet();
            app.Click(app.Read(() => app.Window.BtnContextMenu));
            app.Pick("Logout");
            app.SignIn();
            app.OpenYou();
            var strip = app.Part<StripView>(app.Screen, "_stripView");
            var tiles = app.Part<NSCollectionView>(strip, "collectionView");
            var tile = app.WaitFor(() => tiles.ItemAtIndex(0)?.View as UploadCollectionCellView, "the upload's tile");
            var (tileTitle, stripTitle, viewAll) = (app.Part<NSTextField>(tile, "lblTitle"), app.Part<NSTextField>(strip, "lbl"), app.Part<WelleviaTextField>(strip, "lblViewAll"));
            Assert.Equal(title, app.Read(() => tileTitle.StringValue));
            Assert.Equal("Your uploads", app.Read(() => stripTitle.StringValue));
            // The View all label acts on a mouse-down; no event is passed with it.
            app.OnMainThread(() => viewAll.MouseDown(null));
            app.WaitForViewModel<UserUploadsViewModel>();
            var recent = app.OpenFromYouMenu<RecentlyItemsViewModel>(UserTabType.Activity);
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount >= 2, "the parts played");
            // Only the first two items are compared, so other played items listed after them don't
            // affect the check.
            Assert.Equal(new[] { "pt-mozart-525-vc-v1", "pt-mozart-525-vn1-v1" }, app.Read(() => recent.Items.Take(2).Select(item => item.Item.Link.ResourceRef).ToArray()));

            var search = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            app.Type(app.Read(() => search.TextField), "Partita");
            // No played part matches Partita, so the filtered list becomes empty.
            app.WaitUntil(() => recent.Items.Count == 0, "no part of a Partita played");
            app.Type(app.Read(() => search.TextField), "Nachtmusik");
            app.WaitUntil(() => recent.Items.Count >= 2, "the Nachtmusik parts again");

            // The upload's tile opens it in the score viewer.
            app.OpenYou();
            // The You screen is shown anew, so the strip and its collection view are looked up
            // again.
            tiles = app.Part<NSCollectionView>(app.Part<StripView>(app.Screen, "_stripView"), "collectionView");
            app.Click(app.WaitFor(() => tiles.ItemAtIndex(0)?.View as UploadCollectionCellView, "the upload's tile"));
            viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == upload, "the upload opened from its tile");
            api.Invoke2(a => a.RemoveUpload(upload)).Wait();
        }
    }
}
