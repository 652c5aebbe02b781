using System;
using System.Collections.Generic;
using System.Linq;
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
    /// The library in the running app: the You menu lists the followed artists, and a work's row
    /// saves it.
    /// </summary>
    public class LibraryRowsTests
    {
        [Fact]
        public void ArtistsAreListedAndAWorkIsSavedFromItsRow()
        {
            using var app = new MacApp();
            app.SignIn();
            var artists = app.OpenFromYouMenu<LibraryArtistsViewModel>(UserTabType.Artists);
            app.WaitUntil(() => artists.Items.Count == 2, "the followed artists");
            Assert.Equal(new[] { "Johann Sebastian Bach", "Ludwig van Beethoven" },
                app.Read(() => artists.Items.OfType<ArtistInfoViewModel>().Select(artist => artist.Name).OrderBy(name => name).ToList()));

            // The artist's works: the saved partita shows saved, the cello suite's row button saves it.
            app.OnMainThread(() => artists.Items.OfType<ArtistInfoViewModel>().Single(artist => artist.Name == "Johann Sebastian Bach").SelectCommand.Execute(null));
            app.WaitForViewModel<ArtistViewModel>();
            var works = app.Part<NSTableView>(app.Screen, "tblViewDiscover");
            app.WaitUntil(() => works.RowCount == 3, "the artist's works");
            var rows = app.Read(() => Enumerable.Range(0, 3).Select(row => (SearchResultMusicCell)works.GetView(0, row, true)).ToList());
            var partita = rows.Single(row => app.Read(() => ((EditionItemViewModel)row.DataContext).Title) == "Violin Partita No. 2 in D minor");
            app.WaitUntil(() => ((EditionItemViewModel)partita.DataContext).IsSaved, "the saved partita");
            var suite = rows.First(row => app.Read(() => ((EditionItemViewModel)row.DataContext).Link.ResourceRef) == "ed-bach-1007-aur");
            var suiteItem = app.Read(() => (EditionItemViewModel)suite.DataContext);
            Assert.False(app.Read(() => suiteItem.IsSaved));
            var library = Mvx.IoCProvider.Resolve<ILibraryService>();
            var link = new LinkModel { LinkType = LinkType.Edition, ResourceRef = "ed-bach-1007-aur" };
            try
            {
                app.Click(app.Part<ViewWithCommand>(suite, "viewActionContainer"));
                app.WaitUntil(() => suiteItem.IsSaved, "the suite saved");
                Assert.True(library.CheckIsInLibrary(link).Result);
                app.Click(app.Part<ViewWithCommand>(suite, "viewActionContainer"));
                app.WaitUntil(() => !suiteItem.IsSaved, "the suite removed");
                Assert.False(library.CheckIsInLibrary(link).Result);
            }
            finally
            {
                library.Remove(new List<LinkModel> { link }).Wait();
            }
        }
    }
}
