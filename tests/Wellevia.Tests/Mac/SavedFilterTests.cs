using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search.Filters;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Saving the chosen filter under a name: a name too short is refused with its message, a
    /// changed name can be saved again, and the saved filter is listed on the saved filters screen.
    /// </summary>
    public class SavedFilterTests
    {
        [Fact]
        public void AFilterIsSavedUnderAValidNameAndListed()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            app.WaitForViewModel<SearchExViewModel>();
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterInactive"));
            var filters = app.WaitForViewModel<FilterSelectionViewModel>();
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewCommandInstrument"));
            app.WaitForViewModel<InstrumentsFilterViewModel>();
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            app.OnMainThread(() => table.SelectRow(1, false));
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
        }
    }
}
