using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The artist and publisher pages, opened from their strips on the discover screen in the
    /// running app: their headers, their tab buttons, and the publisher's library search.
    /// </summary>
    public class ArtistPublisherPageTests
    {
        [Fact]
        public void ArtistPageShowsInfoBiographyWorksAndPlaylists()
        {
            using var app = new MacApp();
            app.SignIn();
            OpenFromStrip(app, "Composers", "Johann Sebastian Bach");
            app.WaitForViewModel<ArtistViewModel>();

            var header = app.Part<ArtistHeader>(app.Screen, "_header");
            app.WaitUntil(() => header.Title.StringValue == "Johann Sebastian Bach", "the artist's name");
            Assert.Equal("German composer of the Baroque period, known for his keyboard, choral and solo string works.",
                app.Read(() => header.Description.StringValue));
            app.WaitUntil(() => header.TotalDuration.StringValue == "121 Followers", "the artist's followers");

            // The header's "more" area opens the biography.
            app.Click(app.Read(() => header.MoreSectionClickArea));
            var biography = app.WaitFor(() => app.Window.ActivePopups.OfType<FullBiographyArtistPopup>().FirstOrDefault(), "the biography");
            var subject = app.Part<NSTextField>(biography, "ArtistLbl");
            Assert.Equal("Johann Sebastian Bach", app.Read(() => subject.StringValue));
            app.Click(app.Part<ViewWithCommand>(biography, "CancelClickAreaView"));
            app.WaitUntil(() => app.Window.ActivePopups.Count == 0, "the biography to close");

            // The header's Follow button follows the artist, once unfollowed.
            var library = Mvx.IoCProvider.Resolve<ILibraryService>();
            var artist = new LinkModel { LinkType = LinkType.Artist, ResourceRef = "ar-bach" };
            library.Remove(new List<LinkModel> { artist }).Wait();
            try
            {
                var follow = app.Read(() => header.ActivatedButtons[DescriptionColorfulPanelView.ButtonType.Follow]);
                Assert.Equal("Follow", app.Read(() => follow.StringValue));
                app.Click(follow);
                Assert.True(SpinWait.SpinUntil(() => library.CheckIsInLibrary(artist).Result, TimeSpan.FromSeconds(10)));
            }
            finally
            {
                library.Add(new List<LinkModel> { artist }).Wait();
            }

            // The discover tab lists the artist's works, the library tab the artist's playlists;
            // with a playlist the page shows its library tab.
            var works = app.Part<NSTableView>(app.Screen, "tblViewDiscover");
            app.WaitUntil(() => works.RowCount == 3, "the artist's works");
            Assert.Equal(new[] { "Cello Suite No. 1 in G major", "Cello Suite No. 1 in G major", "Violin Partita No. 2 in D minor" },
                Titles(app, works));
            var playlists = app.Part<LibraryMusicSectionTabView>(app.Screen, "_libraryView").TblView;
            app.WaitUntil(() => playlists.RowCount == 1, "the artist's playlists");
            Assert.Equal("Baroque essentials", Titles(app, playlists).Single());
            var tabView = app.Part<NSTabView>(app.Screen, "tabView");
            Assert.Same(app.Part<NSTabViewItem>(app.Screen, "tabItemLibrary"), app.Read(() => tabView.Selected));
            // The Discover button shows the works.
            var discover = app.Part<ViewWithCommand>(app.Screen, "_btnTabDiscover");
            Assert.False(app.Read(() => discover.Hidden));
            app.Click(discover);
            Assert.Same(app.Part<NSTabViewItem>(app.Screen, "tabItemDiscover"), app.Read(() => tabView.Selected));
            Assert.True(app.Read(() => discover.Enabled));

            // The search field lists the partita alone; its clear button lists all the works again.
            var search = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            app.Type(search.CurrentField, "Partita");
            app.WaitUntil(() => works.RowCount == 1, "the artist's partita");
            app.Click(search.ButtonCanel);
            app.WaitUntil(() => works.RowCount == 3, "the artist's works again");
            Assert.Equal("", app.Read(() => search.SearchText));

            // A click on the playlist's row opens the playlist (its row drawn again once the cleared search has
            // reloaded the lists).
            app.WaitUntil(() => playlists.RowCount == 1 && playlists.GetView(0, 0, false) != null, "the playlist's row");
            app.Click(app.Part<NSView>(app.Read(() => playlists.GetView(0, 0, false)), "viewContentClickable"));
            var playlist = app.WaitForViewModel<PlaylistViewModel>();
            app.WaitUntil(() => playlist.Title == "Baroque essentials", "the playlist's title");
        }

        [Fact]
        public void PublisherPageShowsInfoAndLibraryAndFollows()
        {
            using var app = new MacApp();
            app.SignIn();
            OpenFromStrip(app, "Publishers", "Aurora Editions");
            var page = app.WaitForViewModel<PublisherViewModel>();

            var header = app.Part<PublisherHeader>(app.Screen, "_header");
            app.WaitUntil(() => header.Title.StringValue == "Aurora Editions", "the publisher's name");
            Assert.Equal("40 Followers", app.Read(() => header.TotalDuration.StringValue));
            Assert.Equal("Urtext editions of the string and keyboard reperto...", app.Read(() => header.Description.StringValue));

            // The library tab lists the publisher's works.
            var works = app.Part<LibraryMusicSectionTabView>(app.Screen, "_libraryView").TblView;
            app.WaitUntil(() => works.RowCount == 7, "the publisher's works");
            Assert.Equal(new[] { "Cello Suite No. 1 in G major", "Eine kleine Nachtmusik", "Piano Sonata No. 11 in A major",
                    "Piano Sonata No. 14 in C-sharp minor", "Three Romances", "Violin Partita No. 2 in D minor", "Violin Sonata No. 5 in F major" },
                Titles(app, works));

            // The library tab's button shows the library tab; typing in its search field lists the
            // sonatas alone, on the library tab still.
            var tabView = app.Part<NSTabView>(app.Screen, "tabView");
            var libraryTab = app.Part<NSTabViewItem>(app.Screen, "tabItemLibrary");
            app.Click(app.Part<ViewWithCommand>(app.Screen, "_btnTabLibrary"));
            Assert.Same(libraryTab, app.Read(() => tabView.Selected));
            var search = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            app.Type(search.CurrentField, "Sonata");
            app.WaitUntil(() => works.RowCount == 3, "the publisher's sonatas");
            Assert.Equal("Sonata", app.Read(() => page.LibraryModel.SearchTerm));
            Assert.Same(libraryTab, app.Read(() => tabView.Selected));
            Assert.True(app.Read(() => page.LibraryModel.IsLibraryTabVisible));
            app.Click(search.ButtonCanel);
            app.WaitUntil(() => works.RowCount == 7, "the publisher's works again");

            // The header's button follows the publisher: it is saved in the user's library.
            var library = Mvx.IoCProvider.Resolve<ILibraryService>();
            var publisher = new LinkModel { LinkType = LinkType.Publisher, ResourceRef = "pu-aurora" };
            try
            {
                app.Click(app.Read(() => header.RemoveButton));
                Assert.True(SpinWait.SpinUntil(() => library.CheckIsInLibrary(publisher).Result, TimeSpan.FromSeconds(10)));
            }
            finally
            {
                library.Remove(new List<LinkModel> { publisher }).Wait();
            }

            // A click on a work's row opens the work.
            app.Click(app.Part<NSView>(app.Read(() => works.GetView(0, 1, false)), "viewContentClickable"));
            app.WaitUntil(() => (app.CurrentViewModel as EditionViewModel)?.WorktitleTitle == "Eine kleine Nachtmusik", "the work's page");
        }

        /// <summary>The discover screen's strip of that title.</summary>
        internal static StripCell Strip(MacApp app, string strip)
        {
            var strips = app.Part<NSTableView>(app.Screen, "tblStrips");
            app.WaitUntil(() => strips.RowCount > 0, "the strips");
            return Enumerable.Range(0, app.Read(() => (int)strips.RowCount)).Select(row => app.Read(() => strips.GetView(0, row, true) as StripCell))
                .First(stripCell => app.Part<NSTextField>(stripCell, "lbl").StringValue == strip);
        }

        /// <summary>Clicks the item of that title in the discover strip of that title.</summary>
        private static void OpenFromStrip(MacApp app, string strip, string title)
        {
            var items = app.Part<NSCollectionView>(Strip(app, strip), "collectionView");
            var source = (StripCellSource)items.DataSource;
            var item = app.WaitFor(() => source.Items.OfType<ContentItemViewModel>().FirstOrDefault(i => i.Header == title), title);
            app.Click(app.Read(() => items.ItemAtIndex(source.Items.IndexOf(item)).View));
        }

        /// <summary>The titles the table's rows show.</summary>
        private static List<string> Titles(MacApp app, NSTableView table) => Enumerable.Range(0, app.Read(() => (int)table.RowCount))
            .Select(row => app.Part<NSTextField>(app.Read(() => table.GetView(0, row, false)), "txtFldTitle"))
            .Select(title => app.Read(() => title.StringValue)).ToList();
    }
}
