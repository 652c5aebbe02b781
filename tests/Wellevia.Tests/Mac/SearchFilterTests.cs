using System.Linq;
using AppKit;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The search tab's filter: the filter button opens the filter screen, an instrument chosen on
    /// the instruments screen is applied with Done, and the title search finds only works for it.
    /// </summary>
    public class SearchFilterTests
    {
        [Fact]
        public void AnInstrumentChosenOnTheFilterScreenNarrowsTheSearch()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            var search = app.WaitForViewModel<SearchExViewModel>();
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterInactive"));

            var filters = app.WaitForViewModel<FilterSelectionViewModel>();
            Assert.False(app.Read(() => app.Window.BtnDone.Enabled));
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandInstrument"));
            app.WaitForViewModel<InstrumentsFilterViewModel>();
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            var source = app.Read(() => (MvxTableViewSource)table.Source);
            var violin = app.Read(() => Enumerable.Range(0, (int)table.RowCount).First(row => ((InstrumentFilterItem)source.GetItemAt(row)).Name == "Violin"));
            app.OnMainThread(() => table.SelectRow(violin, false));

            // Back to the filter screen, whose Done applies the filter.
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitUntil(() => app.CurrentViewModel == filters && !app.Window.BtnDone.Hidden && app.Window.BtnDone.Enabled, "the filter screen's Done");
            app.Click(app.Window.BtnDone);
            app.WaitUntil(() => app.CurrentViewModel == search, "the search screen");
            Assert.True(app.Read(() => search.IsFilterSelectedAndAvailable));

            var titleSearch = app.Part<SearchView>(app.Screen, "_titleSearchView");
            var results = app.Part<SearchResultsView>(titleSearch, "_searchResults");
            var tabs = app.Part<NSTabView>(titleSearch, "_tabcontrol");
            var field = app.Part<NSTextField>(app.Part<UnderlinedSearchField>(titleSearch, "_titleField"), "searchField");
            app.Type(field, "Sonata");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == results && results.TableSource.GetRowCount(null) > 0, "the results tab");
            Assert.Equal(new[] { "Violin Sonata No. 5 in F major" }, app.Read(() => Enumerable.Range(0, (int)results.TableSource.GetRowCount(null))
                .Select(row => results.TableSource.GetItemAt(row)).OfType<EditionItemViewModel>().Select(edition => edition.Title).ToList()));
        }
    }
}
