/*
 * Drives the You tab's library in the running Mac app. The first test opens the You menu and finds
 * the Library entry by its item's TabType in the table source, not by row position. It then checks
 * that the library screen lists exactly the two works saved for the signed-in account. The second
 * test types into the library's search field and watches the empty-state label. The label shows
 * its sentence when no row matches and is hidden again once a match returns.
 */
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The library tab of the running app: the You screen's menu lists the library's areas (with
    /// no sign-up area for a signed-in user), and its Library entry opens the works the user saved
    /// on the server.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void YouMenuOpensTheLibraryWithTheSavedWorks()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabYou);
            app.WaitForViewModel<MyLibraryViewModel>();
            var menu = app.Part<NSTableView>(app.Screen, "tblMenuItems");
            // Menu rows arrive asynchronously, so the test waits for any rows before reading the
            // source.
            app.WaitUntil(() => menu.RowCount > 0, "the library menu");
            // Signed in, the screen shows no sign-up area.
            var signUp = app.Part<NSView>(app.Screen, "viewContainerUnregisteredUser");
            Assert.True(app.Read(() => signUp.Hidden));

            var source = app.Read(() => (LibraryItemsTableSource<MyLibraryMenuItem, MyLibraryMenuItemView>)menu.Source);
            // Single both finds the row and fails if there is no Library entry or more than one.
            var row = app.Read(() => Enumerable.Range(0, (int)menu.RowCount).Single(i => ((MyLibraryMenuItem)source.GetItemAt(i)).TabType == UserTabType.Library));
            var entry = app.Read(() => (MyLibraryMenuItemView)menu.GetView(0, row, true));
            Assert.Equal("Library", app.Part<NSTextField>(entry, "lbl").StringValue);
            // Clicking the entry's command view navigates, and WaitForViewModel returns the new
            // view model.
            app.Click(app.Part<ViewWithCommand>(entry, "viewCommand"));

            var library = app.WaitForViewModel<LibraryMusicViewModel>();
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount == 2, "the two saved works");
            // Items come from the table's source, filtered to EditionItemViewModel entries and
            // sorted, so screen order doesn't matter.
            var works = app.Read(() => Enumerable.Range(0, 2)
                .Select(i => ((LibraryItemsViewSource)table.Source).GetItemAt(i)).OfType<EditionItemViewModel>().Select(work => work.Title).OrderBy(title => title).ToList());
            Assert.Equal(new[] { "Eine kleine Nachtmusik", "Violin Partita No. 2 in D minor" }, works);
            // StartsWith allows extra text after "Library" in the title.
            Assert.StartsWith("Library", app.Read(() => library.Title));
        }

        [Fact]
        public void ASearchWithNoMatchesShowsTheNoItemsSentenceUntilRowsComeBack()
        {
            using var app = new MacApp();
            app.SignIn();
            app.OpenFromYouMenu<LibraryMusicViewModel>(UserTabType.Library);
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            var noItems = app.Part<NSTextField>(app.Screen, "lblNoItems");
            var field = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            var search = app.Read(() => field.TextField);
            // This is the baseline: both works listed and the label hidden before any search.
            app.WaitUntil(() => table.RowCount == 2 && noItems.Hidden, "the two saved works, no sentence");

            app.Type(search, "Zyxwv");
            // "Zyxwv" matches no title, so the table empties and the label appears.
            app.WaitUntil(() => table.RowCount == 0 && !noItems.Hidden, "no match");
            Assert.Equal("There is no music here.", app.Read(() => noItems.StringValue));

            app.Type(search, "Nachtmusik");
            // "Nachtmusik" matches exactly one of the two saved titles.
            app.WaitUntil(() => table.RowCount == 1 && noItems.Hidden, "the match, no sentence");
        }
    }
}
