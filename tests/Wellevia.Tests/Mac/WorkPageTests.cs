using System.Linq;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.Carousel;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The work page and its parts, opened from the discover screen's carousel in the running app;
    /// a part's library button saves and removes the work.
    /// </summary>
    public class WorkPageTests
    {
        [Fact]
        public void CarouselOpensAWorkThatListsItsParts()
        {
            using var app = new MacApp();
            app.SignIn();

            // The carousel in the discover screen's header shows the promoted work.
            var carousel = app.Part<CarouselView>(app.Screen, "_carouselView");
            var items = carousel.CollectionView;
            var work = app.WaitFor(() => items.Subviews.OfType<CarouselCellView>().FirstOrDefault(cell => cell.LblTitle.StringValue == "Eine kleine Nachtmusik"), "the promoted work");
            Assert.Equal("Wolfgang Amadeus Mozart", app.Read(() => work.LblDescription.StringValue));

            app.Click(work.ViewCommand);
            var edition = app.WaitForViewModel<EditionViewModel>();

            // One row for each part the server holds, the part's name in capitals.
            var parts = app.Part<NSTableView>(app.Screen, "tblParts");
            app.WaitUntil(() => parts.RowCount == 5, "the work's parts");
            var cells = app.Read(() => Enumerable.Range(0, (int)parts.RowCount).Select(row => (PartCell)parts.GetView(0, row, false)).ToList());
            Assert.Equal(new[] { "FULL SCORE", "VIOLIN I", "VIOLIN II", "VIOLA", "CELLO" },
                cells.Select(cell => app.Part<NSTextField>(cell, "lblPartName")).Select(label => app.Read(() => label.StringValue)));
            Assert.Same(edition.Parts[2], app.Read(() => cells[2].DataContext));

            // A click on a part selects its row.
            app.Click(cells[2]);
            Assert.Equal(2, app.Read(() => (int)parts.SelectedRow));

            // The work is in the user's library: a part's library button takes it out, and again puts it back.
            app.WaitUntil(() => edition.IsSaved, "the work's saved state");
            var addToLibrary = app.Part<NSView>(cells[2], "viewCommandAddToLibrary");
            app.Click(addToLibrary);
            app.WaitUntil(() => !edition.IsSaved, "the work out of the library");
            Assert.False(Mvx.IoCProvider.Resolve<ILibraryService>().CheckIsInLibrary(new LinkModel { LinkType = LinkType.Edition, ResourceRef = "ed-mozart-525" }).Result);
            app.Click(addToLibrary);
            app.WaitUntil(() => edition.IsSaved, "the work back in the library");
        }
    }
}
