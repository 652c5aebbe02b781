using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using MvvmCross.Platforms.Mac.Binding.Views;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The search tab of the running app: a title typed into its title field searches, and the
    /// result tabs switch to the results the server found, each in its cell (a work picked opens its
    /// page), or, with no hits, to the no-results view; the free text search lists its sections (an
    /// artist's row follows it, a work's row shows whether the library holds it) and its
    /// recent searches (one picked runs again, one deleted leaves its row), a Return sending one search also after the Filters screen; typing an artist asks for
    /// suggestions, and the suggestion clicked is searched for.
    /// </summary>
    public class SearchTests
    {
        [Fact]
        public void TitleSearchShowsTheFoundWorksInItsResultsTab()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            var search = app.WaitForViewModel<SearchExViewModel>();
            var titleSearch = app.Part<SearchView>(app.Screen, "_titleSearchView");
            var tabs = app.Part<NSTabView>(titleSearch, "_tabcontrol");
            var results = app.Part<SearchResultsView>(titleSearch, "_searchResults");

            // The user types the title into the title field and presses Return.
            var field = app.Part<NSTextField>(app.Part<UnderlinedSearchField>(titleSearch, "_titleField"), "searchField");
            app.Type(field, "Sonata");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == results, "the results tab");
            var found = app.Read(() => Enumerable.Range(0, (int)results.TableSource.GetRowCount(null))
                .Select(row => results.TableSource.GetItemAt(row)).OfType<EditionItemViewModel>().ToList());
            Assert.Equal(new[] { "Piano Sonata No. 11 in A major", "Piano Sonata No. 14 in C-sharp minor", "Violin Sonata No. 5 in F major" },
                app.Read(() => found.Select(edition => edition.Title).OrderBy(title => title).ToList()));

            // Each work's row shows its title in its cell.
            var table = app.Part<NSTableView>(results, "tblMusic");
            var rows = app.Read(() => Enumerable.Range(0, (int)table.RowCount).Where(row => table.GetView(0, row, true) is SearchResultMusicCell).ToList());
            var titles = rows.Select(row => app.Part<NSTextField>(app.Read(() => table.GetView(0, row, true)), "txtFldTitle"))
                .Select(field => app.Read(() => field.StringValue)).ToList();
            Assert.Equal(found.Select(edition => edition.Title), titles);

            // Picking a work's row opens the work.
            var violin = rows[titles.IndexOf("Violin Sonata No. 5 in F major")];
            app.OnMainThread(() => table.SelectRow(violin, false));
            var work = app.WaitForViewModel<EditionViewModel>();
            app.WaitUntil(() => !string.IsNullOrEmpty(work.WorktitleTitle), "the work's page"); Assert.Equal("Violin Sonata No. 5 in F major", app.Read(() => work.WorktitleTitle));
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitUntil(() => app.CurrentViewModel == search, "the search screen");

            // A title with no hits shows the no-results view.
            var noResults = app.Part<SearchNoResultsView>(titleSearch, "_searchNoResults");
            app.Type(field, "Zzyqx");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == noResults, "the no-results tab");
        }

        [Fact]
        public void FreeTextSearchShowsItsSectionsAndARecentSearchPickedRunsAgain()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            app.WaitForViewModel<SearchExViewModel>();
            var tabButton = app.Part<SearchTabbedButton>(app.Screen, "_tabButton2");
            app.OnMainThread(() => tabButton.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            var freeText = app.Part<SearchView>(app.Screen, "_freeTextSearchView");
            var tabs = app.Part<NSTabView>(freeText, "_tabcontrol");
            var results = app.Part<SearchResultsView>(freeText, "_searchResults");
            var table = app.Part<NSTableView>(results, "tblMusic");
            var field = app.Part<NSTextField>(app.Part<UnderlinedSearchField>(freeText, "_titleField"), "searchField");

            // Mozart is found as an artist, in playlists and in works: each section's title and each row's name show in their cells.
            app.Type(field, "Mozart");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == results && table.RowCount > 0, "the results");
            var cells = app.Read(() => Enumerable.Range(0, (int)table.RowCount).Select(row => table.GetView(0, row, true)).ToList());
            var sections = cells.OfType<SearchResultTitleCell>().Select(cell => app.Part<NSTextField>(cell, "lbl")).Select(label => app.Read(() => label.StringValue)).ToList();
            Assert.Equal(new[] { "Artists", "", "Playlists", "", "Music" }, sections);
            var works = cells.OfType<SearchResultMusicCell>().Select(cell => app.Part<NSTextField>(cell, "txtFldTitle")).Select(title => app.Read(() => title.StringValue));
            Assert.Contains("Eine kleine Nachtmusik", works);
            // The artist's row shows the name; its button follows the artist (the check mark shows), and again unfollows it.
            var artist = cells.OfType<SearchResultArtistCell>().Single();
            var artistName = app.Part<NSTextField>(artist, "txtFldTitle");
            var followed = app.Part<NSView>(artist, "imgCheckMark");
            Assert.Equal(("Wolfgang Amadeus Mozart", true), app.Read(() => (artistName.StringValue, followed.Hidden)));
            app.Click(app.Part<ViewWithCommand>(artist, "viewActionContainer"));
            app.WaitUntil(() => !followed.Hidden, "the artist followed");
            app.Click(app.Part<ViewWithCommand>(artist, "viewActionContainer"));
            app.WaitUntil(() => followed.Hidden, "the artist unfollowed");

            // The saved work's row shows its check.
            var saved = app.Part<NSView>(cells.OfType<SearchResultMusicCell>().Single(cell => app.Part<NSTextField>(cell, "txtFldTitle") is var name && app.Read(() => name.StringValue) == "Eine kleine Nachtmusik"), "imgCheckMark");
            app.WaitUntil(() => !saved.Hidden, "the saved work's check");

            // With the field cleared, the recent searches show; the one picked is searched again.
            var recent = app.Part<SearchRecentView>(freeText, "_searchRecent");
            var recentTable = app.Part<NSTableView>(recent, "tblRecent");
            app.Type(field, "");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == recent && recentTable.RowCount == 1, "the recent searches");
            var term = app.Part<NSTextField>(app.Read(() => recentTable.GetView(0, 0, true)), "lblText");
            Assert.Equal("Mozart", app.Read(() => term.StringValue));
            app.OnMainThread(() => recentTable.SelectRow(0, false));
            app.WaitUntil(() => tabs.Selected?.View == results && table.RowCount == cells.Count, "the results again");

            // A second term heads the recent searches; its delete area takes its row out at once.
            app.Type(field, "Bach");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == results && recentTable.RowCount == 2, "the second recent search");
            app.Type(field, "");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == recent, "the recent searches");
            var bach = app.Part<NSTextField>(app.Read(() => recentTable.GetView(0, 0, true)), "lblText");
            Assert.Equal("Bach", app.Read(() => bach.StringValue));
            var delete = app.Part<ViewWithCommand>(app.Read(() => recentTable.GetView(0, 0, true)), "vwAction");
            app.OnMainThread(() => delete.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            app.WaitUntil(() => recentTable.RowCount == 1, "the deleted search's row gone");
            term = app.Part<NSTextField>(app.Read(() => recentTable.GetView(0, 0, true)), "lblText");
            Assert.Equal("Mozart", app.Read(() => term.StringValue));

            // Shown again after the title search's Filters screen, the screen sends one search a Return.
            var titleTab = app.Part<SearchTabbedButton>(app.Screen, "_tabButton1");
            app.OnMainThread(() => titleTab.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterInactive"));
            app.WaitForViewModel<FilterSelectionViewModel>();
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitForViewModel<SearchExViewModel>();
            app.OnMainThread(() => tabButton.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            ServerLog.WaitUntilQuiet();
            var searches = ServerLog.Count(@"Request finished HTTP/1.1 POST \S+/v3/search/all ");
            app.Type(field, "Mozart");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == results, "the results once more");
            ServerLog.WaitUntilQuiet();
            Assert.Equal(searches + 1, ServerLog.Count(@"Request finished HTTP/1.1 POST \S+/v3/search/all "));
        }

        [Fact]
        public void TypingAnArtistSuggestsArtistsAndTheChosenOneIsSearched()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            app.WaitForViewModel<SearchExViewModel>();
            var titleSearch = app.Part<SearchView>(app.Screen, "_titleSearchView");
            var artistField = app.Part<UnderlinedSearchField>(titleSearch, "_artistField");
            var suggestions = app.Part<NSTableView>(titleSearch, "tblArtistSuggestions");

            app.Type(app.Part<NSTextField>(artistField, "searchField"), "Beeth");
            app.WaitUntil(() => suggestions.RowCount == 1, "the artist suggestions");
            // The suggestion's cell shows the artist; a click on it picks the artist for the field.
            var suggestion = app.Read(() => suggestions.GetView(0, 0, true));
            var name = app.Part<NSTextField>(suggestion, "lbl");
            Assert.Equal("Ludwig van Beethoven", app.Read(() => name.StringValue));
            app.Click(app.Part<ViewWithCommand>(suggestion, "viewCommand"));
            Assert.Equal("Ludwig van Beethoven", app.Read(() => artistField.StringValue));
            var results = app.Part<SearchResultsView>(titleSearch, "_searchResults");
            var tabs = app.Part<NSTabView>(titleSearch, "_tabcontrol");
            app.WaitUntil(() => tabs.Selected?.View == results && results.TableSource.GetRowCount(null) > 0, "the artist's works");
            Assert.All(app.Read(() => Enumerable.Range(0, (int)results.TableSource.GetRowCount(null))
                .Select(row => results.TableSource.GetItemAt(row)).OfType<EditionItemViewModel>().ToList()),
                edition => Assert.Equal("Ludwig van Beethoven", edition.Artist));
        }
    }
}
