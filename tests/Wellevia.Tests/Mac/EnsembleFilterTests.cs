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
    /// The filter screen's ensembles: the server's filter groups are listed apart from the
    /// instruments, one chosen on its screen is applied with Done and the title search finds only
    /// works for that ensemble.
    /// </summary>
    public class EnsembleFilterTests
    {
        [Fact]
        public void AnEnsembleChosenOnItsScreenNarrowsTheSearch()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            var search = app.WaitForViewModel<SearchExViewModel>();
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterInactive"));

            var filters = app.WaitForViewModel<FilterSelectionViewModel>();
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandGroup"));
            app.WaitForViewModel<EnsemblesFilterViewModel>();
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            var source = app.Read(() => (MvxTableViewSource)table.Source);
            var count = app.Part<NSTextField>(app.Screen, "lblGroupCount");
            app.WaitUntil(() => table.RowCount > 0, "the ensembles");
            var names = app.Read(() => Enumerable.Range(0, (int)table.RowCount).Select(row => ((EnsembleFilterItem)source.GetItemAt(row)).Name).ToList());
            Assert.Equal(new[] { "Solo", "Duo", "String quartet", "String orchestra" }, names);
            app.OnMainThread(() => table.SelectRow(names.IndexOf("Solo"), false));
            app.WaitUntil(() => count.StringValue == "1", "the chosen ensemble counted");

            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitUntil(() => app.CurrentViewModel == filters && !app.Window.BtnDone.Hidden && app.Window.BtnDone.Enabled, "the filter screen's Done");
            app.Click(app.Window.BtnDone);
            app.WaitUntil(() => app.CurrentViewModel == search, "the search screen");

            var titleSearch = app.Part<SearchView>(app.Screen, "_titleSearchView");
            var results = app.Part<SearchResultsView>(titleSearch, "_searchResults");
            var tabs = app.Part<NSTabView>(titleSearch, "_tabcontrol");
            var field = app.Part<NSTextField>(app.Part<UnderlinedSearchField>(titleSearch, "_titleField"), "searchField");
            app.Type(field, "Sonata");
            app.PressReturn(field);
            app.WaitUntil(() => tabs.Selected?.View == results && results.TableSource.GetRowCount(null) > 0, "the results tab");
            Assert.Equal(new[] { "Piano Sonata No. 11 in A major", "Piano Sonata No. 14 in C-sharp minor" }, app.Read(() => Enumerable.Range(0, (int)results.TableSource.GetRowCount(null))
                .Select(row => results.TableSource.GetItemAt(row)).OfType<EditionItemViewModel>().Select(edition => edition.Title).OrderBy(title => title).ToList()));
        }
    }
}
