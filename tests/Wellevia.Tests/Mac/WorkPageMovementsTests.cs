using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The work page of the running app: a part's movements button lists its movements, the page
    /// shows the related music, and a link to a work the server doesn't know shows the load error.
    /// </summary>
    public class WorkPageMovementsTests
    {
        [Fact]
        public void PartListsItsMovementsAndThePageItsRelatedMusic()
        {
            using var app = new MacApp();
            app.SignIn();
            AppLinkTests.Open(app, "wellevia://work/ed-mozart-525");
            app.WaitForViewModel<EditionViewModel>();
            var parts = app.Part<NSTableView>(app.Screen, "tblParts");
            app.WaitUntil(() => parts.RowCount == 5, "the work's parts");

            // Violin I has two movements: its movements button opens their list.
            var violin = app.Read(() => (PartCell)parts.GetView(0, 1, false));
            var movements = app.Part<NSTableView>(violin, "tblMovements");
            app.Click(app.Part<ViewWithCommand>(violin, "btnMovements"));
            app.WaitUntil(() => movements.RowCount == 2, "the part's movements");
            Assert.Equal(new[] { "Allegro", "Romanze" }, Enumerable.Range(0, 2)
                .Select(row => app.Part<NSTextField>(app.Read(() => movements.GetView(0, row, true)), "lbl")).Select(label => app.Read(() => label.StringValue)));
            var label = app.Part<NSTextField>(violin, "lblMovements");
            Assert.Equal("Hide movements", app.Read(() => label.StringValue));

            // The related music strip lists the works related to this one.
            var related = app.Part<StripView>(app.Screen, "relatedMusic");
            var items = app.Part<NSCollectionView>(related, "collectionView");
            app.WaitUntil(() => (items.DataSource as StripCellSource)?.Items.Count >= 3, "the related music");
        }

        [Fact]
        public void LinkToAnUnknownWorkShowsTheLoadError()
        {
            using var app = new MacApp();
            app.SignIn();
            AppLinkTests.Open(app, "wellevia://work/ed-no-such-work");
            app.WaitForViewModel<EditionViewModel>();
            app.WaitUntil(() => app.Log.Contains("Dialog \"Error\""), "the load error");
        }
    }
}
