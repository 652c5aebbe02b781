using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using MvvmCross.Platforms.Mac.Binding.Views;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The search tab of the running app: a title typed into its title field searches, and the
    /// result tabs switch to the results the server found, or, with no hits, to the no-results view;
    /// typing an artist asks for suggestions, and the suggestion chosen is searched for.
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

            // A title with no hits shows the no-results view.
            var noResults = app.Part<SearchNoResultsView>(titleSearch, "_searchNoResults");
            app.Type(field, "Zzyqx");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == noResults, "the no-results tab");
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
            var source = app.Read(() => (MvxTableViewSource)suggestions.Source);
            Assert.Equal("Ludwig van Beethoven", app.Read(() => source.GetItemAt(0)));

            app.OnMainThread(() => suggestions.SelectRow(0, false));
            var results = app.Part<SearchResultsView>(titleSearch, "_searchResults");
            var tabs = app.Part<NSTabView>(titleSearch, "_tabcontrol");
            app.WaitUntil(() => tabs.Selected?.View == results && results.TableSource.GetRowCount(null) > 0, "the artist's works");
            Assert.All(app.Read(() => Enumerable.Range(0, (int)results.TableSource.GetRowCount(null))
                .Select(row => results.TableSource.GetItemAt(row)).OfType<EditionItemViewModel>().ToList()),
                edition => Assert.Equal("Ludwig van Beethoven", edition.Artist));
        }
    }
}
