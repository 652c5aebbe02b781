using System.Collections.Generic;
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using Wellevia.ClientApp.Mac.Views.Search.Filters;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The search tab's filter: the filter button opens the filter screen, an instrument or an
    /// ensemble (the server's filter groups, listed apart from the instruments) chosen on its screen
    /// is applied with Done, and the title search finds only works for it. The chosen filter is
    /// saved under a name (a name too short is refused with its message) and listed on the saved
    /// filters screen; with a filter chosen the active filter button and reset show, and a saved
    /// filter picked from its row is used again, its instrument shown as a tag.
    /// </summary>
    public class SearchFilterTests
    {
        [Fact]
        public void AnInstrumentChosenOnTheFilterScreenNarrowsTheSearch()
        {
            using var app = new MacApp();
            var (search, filters) = OpenFilters(app);
            // The window's Done shows as the screen opens, disabled while no filter is chosen.
            Assert.Equal((false, false), app.Read(() => (app.Window.BtnDone.Hidden, app.Window.BtnDone.Enabled)));
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandInstrument"));
            app.WaitForViewModel<InstrumentsFilterViewModel>();
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount > 0, "the instruments");
            // Each row shows its instrument's name; the chosen one's count controls show its count.
            var names = RowNames(app, table);
            Assert.Equal(new[] { "Full score", "Violin", "Viola", "Cello", "Piano", "Flute", "Clarinet" }, names);
            var violin = names.IndexOf("Violin");
            app.OnMainThread(() => table.SelectRow(violin, false));
            Assert.Equal(new[] { "", "1", "", "", "", "", "" }, RowCounts(app, table));
            // The Viola row's own click picks it; each row shows its own instrument's count, whichever cell shows it.
            app.Click(app.Part<ViewWithCommand>(app.Read(() => table.GetView(0, names.IndexOf("Viola"), true)), "viewCommand"));
            var violinCell = app.Read(() => table.GetView(0, violin, true));
            app.Click(app.Part<NSButton>(violinCell, "btnIncrement"));
            var countControls = app.Part<NSView>(violinCell, "viewCountControl");
            var violinCount = app.Part<NSTextField>(violinCell, "lblCount");
            Assert.Equal((false, "2"), app.Read(() => (countControls.Hidden, violinCount.StringValue)));
            // Narrowed by a search, the rows show the instruments found.
            app.Type(app.Part<NSTextField>(app.Screen, "txtFldSearch"), "vio");
            app.WaitUntil(() => table.RowCount == 2, "the instruments found");
            Assert.Equal(new[] { "Violin", "Viola" }, RowNames(app, table));
            Assert.Equal(new[] { "2", "1" }, RowCounts(app, table));
            app.Click(app.Part<NSButton>(app.Read(() => table.GetView(0, 1, true)), "btnIncrement"));
            app.Click(app.Part<ViewWithCommand>(app.Read(() => table.GetView(0, 1, true)), "viewCommand"));
            app.Type(app.Part<NSTextField>(app.Screen, "txtFldSearch"), "");
            app.WaitUntil(() => table.RowCount == 7, "all the instruments");
            Assert.Equal(new[] { "", "2", "", "", "", "", "" }, RowCounts(app, table));
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitUntil(() => app.CurrentViewModel == filters, "the filter screen");

            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandSaveFilters"));
            var newFilter = app.WaitForViewModel<NewFilterViewModel>();
            var screen = app.Read(() => app.Screen);
            var name = app.Part<NSTextField>(screen, "txtFld");
            app.Type(name, "ab");
            app.Click(app.Part<ViewWithCommand>(screen, "viewCommandSave"));
            app.WaitUntil(() => newFilter.TitleValidationMessage != null, "the name's message");
            Assert.Equal("The name is too short or too long.", app.Read(() => newFilter.TitleValidationMessage));
            Assert.False(app.Read(() => newFilter.CanSaveFilter));
            app.Type(name, "Strings");
            Assert.True(app.Read(() => newFilter.CanSaveFilter));
            app.Click(app.Part<ViewWithCommand>(screen, "viewCommandSave"));
            app.WaitUntil(() => app.CurrentViewModel == filters, "the filter screen again");
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandViewSavedFilters"));
            app.WaitForViewModel<SavedFiltersViewModel>();
            var saved = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => saved.RowCount == 1, "the saved filter's row");
            Assert.IsType<SavedFilterItemView>(app.Read(() => saved.GetView(0, 0, true)));

            Assert.Equal(new[] { "Violin Sonata No. 5 in F major" }, ApplyAndSearchSonata(app, search, filters));

            // With a filter chosen, the active filter button and reset show, the inactive one not; reset clears it.
            var active = app.Part<NSButton>(app.Screen, "btnFilterActive");
            var inactive = app.Part<NSButton>(app.Screen, "btnFilterInactive");
            var reset = app.Part<NSButton>(app.Screen, "btnResetFilter");
            Assert.Equal((false, true, false), app.Read(() => (active.Hidden, inactive.Hidden, reset.Hidden)));
            app.Click(reset);
            app.WaitUntil(() => active.Hidden && !inactive.Hidden && reset.Hidden, "the filter reset");

            // The saved filter, picked from its row, is used again.
            app.Click(inactive);
            filters = app.WaitForViewModel<FilterSelectionViewModel>();
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandViewSavedFilters"));
            app.WaitForViewModel<SavedFiltersViewModel>();
            saved = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => saved.RowCount == 1, "the saved filter's row");
            var row = app.Read(() => saved.GetView(0, 0, true));
            var savedName = app.Part<NSTextField>(row, "lblTitle");
            Assert.Equal("Strings", app.Read(() => savedName.StringValue));
            app.Click(app.Part<ViewWithCommand>(row, "viewCommand"));
            Assert.Equal(new[] { "Violin Sonata No. 5 in F major" }, ApplyAndSearchSonata(app, search, filters, back: false));
            // The filter used again carries the count set: its Violin row shows 2.
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterActive"));
            app.WaitForViewModel<FilterSelectionViewModel>();
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandInstrument"));
            app.WaitForViewModel<InstrumentsFilterViewModel>();
            table = app.Part<NSTableView>(app.Screen, "tblView");
            app.Type(app.Part<NSTextField>(app.Screen, "txtFldSearch"), "vio");
            app.WaitUntil(() => table.RowCount == 2, "the instruments found");
            Assert.Equal(new[] { "2", "" }, RowCounts(app, table));
            // The screen shows the instrument picked as its tag, with its count.
            var tags = app.Part<NSStackView>(app.Screen, "stackSelectedInstruments");
            app.WaitUntil(() => tags.Views.OfType<InstrumentFilterItemView>().Select(tag => tag.LblInstrument.StringValue + " " + tag.LblCount.StringValue).SequenceEqual(new[] { "Violin 2" }), "the picked instrument's tag");
        }

        [Fact]
        public void AnEnsembleChosenOnItsScreenNarrowsTheSearch()
        {
            using var app = new MacApp();
            var (search, filters) = OpenFilters(app);
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandGroup"));
            app.WaitForViewModel<EnsemblesFilterViewModel>();
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            var count = app.Part<NSTextField>(app.Screen, "lblGroupCount");
            app.WaitUntil(() => table.RowCount > 0, "the ensembles");
            var names = RowNames(app, table);
            Assert.Equal(new[] { "Solo", "Duo", "String quartet", "String orchestra" }, names);
            app.OnMainThread(() => table.SelectRow(names.IndexOf("Solo"), false));
            app.WaitUntil(() => count.StringValue == "1", "the chosen ensemble counted");
            // The chosen row, and only it, shows its selection indicator.
            var indicators = Enumerable.Range(0, names.Count).Select(row => app.Part<NSBox>(app.Read(() => table.GetView(0, row, true)), "boxSelectionIndicator")).ToList();
            Assert.Equal(new[] { false, true, true, true }, app.Read(() => indicators.Select(box => box.Hidden).ToArray()));

            Assert.Equal(new[] { "Piano Sonata No. 11 in A major", "Piano Sonata No. 14 in C-sharp minor" }, ApplyAndSearchSonata(app, search, filters).OrderBy(title => title));
        }

        /// <summary>The name each row of the table shows in its cell's label (null for a row with no cell).</summary>
        private static List<string> RowNames(MacApp app, NSTableView table) =>
            Enumerable.Range(0, (int)app.Read(() => table.RowCount))
                .Select(row => app.Read(() => table.GetView(0, row, true)))
                .Select(cell => cell == null ? null : app.Part<NSTextField>(cell, "lbl"))
                .Select(label => label == null ? null : app.Read(() => label.StringValue)).ToList();

        /// <summary>The count each row of the table shows in its cell.</summary>
        private static List<string> RowCounts(MacApp app, NSTableView table) =>
            Enumerable.Range(0, (int)app.Read(() => table.RowCount))
                .Select(row => app.Part<NSTextField>(app.Read(() => table.GetView(0, row, true)), "lblCount"))
                .Select(label => app.Read(() => label.StringValue)).ToList();

        /// <summary>Signs in and opens the filter screen from the search tab's filter button.</summary>
        private static (SearchExViewModel, FilterSelectionViewModel) OpenFilters(MacApp app)
        {
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            var search = app.WaitForViewModel<SearchExViewModel>();
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterInactive"));
            return (search, app.WaitForViewModel<FilterSelectionViewModel>());
        }

        /// <summary>Back to the filter screen (unless there already), whose Done applies the filter; then a title search for "Sonata".</summary>
        private static List<string> ApplyAndSearchSonata(MacApp app, SearchExViewModel search, FilterSelectionViewModel filters, bool back = true)
        {
            if (back)
            {
                app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
                app.Click(app.Window.SegmentControlBackForward);
            }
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
            return app.Read(() => Enumerable.Range(0, (int)results.TableSource.GetRowCount(null))
                .Select(row => results.TableSource.GetItemAt(row)).OfType<EditionItemViewModel>().Select(edition => edition.Title).ToList());
        }
    }
}
