using System.Collections.Generic;
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The publisher page of the running app: its library tab stays shown with the publisher's
    /// works, and its search field filters them.
    /// </summary>
    public class PublisherLibraryTabTests
    {
        [Fact]
        public void LibraryTabListsTheWorksAndItsSearchFiltersThem()
        {
            using var app = new MacApp();
            app.SignIn();
            var strips = app.Part<NSTableView>(app.Screen, "tblStrips");
            app.WaitUntil(() => strips.RowCount > 0, "the strips");
            var cell = Enumerable.Range(0, app.Read(() => (int)strips.RowCount)).Select(row => app.Read(() => strips.GetView(0, row, true) as StripCell))
                .First(stripCell => app.Part<NSTextField>(stripCell, "lbl").StringValue == "Publishers");
            var items = app.Part<NSCollectionView>(cell, "collectionView");
            var source = (StripCellSource)items.DataSource;
            var aurora = app.WaitFor(() => source.Items.OfType<ContentItemViewModel>().FirstOrDefault(i => i.Header == "Aurora Editions"), "Aurora Editions");
            app.Click(app.Read(() => items.ItemAtIndex(source.Items.IndexOf(aurora)).View));
            var publisher = app.WaitForViewModel<PublisherViewModel>();

            var works = app.Part<LibraryMusicSectionTabView>(app.Screen, "_libraryView").TblView;
            app.WaitUntil(() => works.RowCount == 7, "the publisher's works");
            var tabView = app.Part<NSTabView>(app.Screen, "tabView");
            var library = app.Part<NSTabViewItem>(app.Screen, "tabItemLibrary");
            // The library tab's button shows the library tab.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "_btnTabLibrary"));
            Assert.Same(library, app.Read(() => tabView.Selected));

            // Typing in the search field lists the sonatas alone, on the library tab still.
            var search = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            app.Type(search.CurrentField, "Sonata");
            app.WaitUntil(() => works.RowCount == 3, "the publisher's sonatas");
            Assert.Equal("Sonata", app.Read(() => publisher.LibraryModel.SearchTerm));
            Assert.Same(library, app.Read(() => tabView.Selected));
            Assert.True(app.Read(() => publisher.LibraryModel.IsLibraryTabVisible));
        }
    }
}
