/*
 * Drives the library screens of the running Mac app for a signed-in user. The followed artists are
 * read from their table cells. The Beethoven row's action button unfollows that artist, and
 * ILibraryService confirms the change. A finally block follows the artist again even if an
 * assertion fails. The Bach row then opens the artist's screen, whose works table shows which
 * editions are saved. The suite's button adds it to the library and removes it again, with a
 * finally block removing it regardless. UI state is read through app.Read, and the waits poll
 * until the views catch up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The library in the running app: the You menu lists the followed artists by name, a row's
    /// button unfollows its artist and a click opens it, and a work's row saves it.
    /// </summary>
    public class LibraryRowsTests
    {
        [Fact]
        public void ArtistsAreListedAndAWorkIsSavedFromItsRow()
        {
            using var app = new MacApp();
            app.SignIn();
            var artists = app.OpenFromYouMenu<LibraryArtistsViewModel>(UserTabType.Artists);
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount == 2, "the followed artists");
            // GetView with true makes each cell if needed. The cells are kept for the later
            // clicks.
            var artistRows = app.Read(() => Enumerable.Range(0, 2).Select(row => (SearchResultArtistCell)table.GetView(0, row, true)).ToList());
            // Reads a row's title text through app.Read.
            string Name(SearchResultArtistCell row)
            {
                var title = app.Part<NSTextField>(row, "txtFldTitle");
                return app.Read(() => title.StringValue);
            }
            // Row order isn't fixed, so the names are sorted before comparing.
            Assert.Equal(new[] { "Johann Sebastian Bach", "Ludwig van Beethoven" }, artistRows.Select(Name).OrderBy(name => name));

            // A row's button unfollows its artist.
            var library = Mvx.IoCProvider.Resolve<ILibraryService>();
            var beethoven = new LinkModel { LinkType = LinkType.Artist, ResourceRef = "ar-beethoven" };
            try
            {
                // The action container unfollows. The service check is polled for up to 10 seconds
                // because the change completes asynchronously.
                app.Click(app.Part<ViewWithCommand>(artistRows.Single(row => Name(row) == "Ludwig van Beethoven"), "viewActionContainer"));
                Assert.True(SpinWait.SpinUntil(() => !library.CheckIsInLibrary(beethoven).Result, TimeSpan.FromSeconds(10)));
            }
            finally
            {
                // The follow is restored whether or not the click worked, so the account keeps
                // both artists.
                library.Add(new List<LinkModel> { beethoven }).Wait();
            }

            // A row's click opens its artist. The artist's works: the saved partita shows saved, the cello suite's row button saves it.
            app.Click(app.Part<ViewWithCommand>(artistRows.Single(row => Name(row) == "Johann Sebastian Bach"), "viewContentClickable"));
            app.WaitForViewModel<ArtistViewModel>();
            var works = app.Part<NSTableView>(app.Screen, "tblViewDiscover");
            app.WaitUntil(() => works.RowCount == 3, "the artist's works");
            var rows = app.Read(() => Enumerable.Range(0, 3).Select(row => (SearchResultMusicCell)works.GetView(0, row, true)).ToList());
            // The partita is found by title and must show as saved.
            var partita = rows.Single(row => app.Read(() => ((EditionItemViewModel)row.DataContext).Title) == "Violin Partita No. 2 in D minor");
            app.WaitUntil(() => ((EditionItemViewModel)partita.DataContext).IsSaved, "the saved partita");
            // The suite is found by its edition reference; First takes the earliest matching row.
            var suite = rows.First(row => app.Read(() => ((EditionItemViewModel)row.DataContext).Link.ResourceRef) == "ed000001-0000-0000-0000-000000100701");
            var suiteItem = app.Read(() => (EditionItemViewModel)suite.DataContext);
            // The suite starts unsaved, so the first click adds it and the second removes it.
            Assert.False(app.Read(() => suiteItem.IsSaved));
            var link = new LinkModel { LinkType = LinkType.Edition, ResourceRef = "ed000001-0000-0000-0000-000000100701" };
            try
            {
                app.Click(app.Part<ViewWithCommand>(suite, "viewActionContainer"));
                app.WaitUntil(() => suiteItem.IsSaved, "the suite saved");
                // After each click, both the row's IsSaved flag and the library service must
                // agree.
                Assert.True(library.CheckIsInLibrary(link).Result);
                app.Click(app.Part<ViewWithCommand>(suite, "viewActionContainer"));
                app.WaitUntil(() => !suiteItem.IsSaved, "the suite removed");
                Assert.False(library.CheckIsInLibrary(link).Result);
            }
            finally
            {
                // The removal runs regardless, leaving the suite unsaved as it started.
                library.Remove(new List<LinkModel> { link }).Wait();
            }
        }
    }
}
