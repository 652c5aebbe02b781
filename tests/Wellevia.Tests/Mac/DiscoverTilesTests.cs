using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The discover screen's strips in the running app: a tile shows its item's title, and the
    /// strip's "view all" label opens the whole list.
    /// </summary>
    public class DiscoverTilesTests
    {
        [Fact]
        public void StripTileShowsItsTitleAndViewAllOpensTheList()
        {
            using var app = new MacApp();
            app.SignIn();
            var cell = ArtistPublisherPageTests.Strip(app, "Composers");

            // The artist's tile shows the artist's name.
            var items = app.Part<NSCollectionView>(cell, "collectionView");
            var tile = app.WaitFor(() => items.ItemAtIndex(0)?.View as WorktitleCollectionCellView, "the first tile");
            var label = app.Part<NSTextField>(tile, "_lblTitle");
            var title = app.Read(() => label.StringValue);
            Assert.Equal(app.Read(() => ((ContentItemViewModel)((StripCellSource)items.DataSource).Items.First()).Title), title);
            Assert.NotEmpty(title);

            // The "view all" label opens the strip's whole list.
            var viewAll = app.Part<WelleviaTextField>(cell, "lblViewAll");
            Assert.Equal("View all", app.Read(() => viewAll.StringValue));
            app.OnMainThread(() => viewAll.MouseDown(null));
            var all = app.WaitForViewModel<ContentStripAllViewModel>();
            app.WaitUntil(() => all.Items.Count > 0, "the strip's items");
        }
    }
}
