using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The artist page of the running app: its header counts the artist's followers, and its tab
    /// buttons switch between the artist's playlists and works.
    /// </summary>
    public class ArtistTabsTests
    {
        [Fact]
        public void ArtistHeaderCountsFollowersAndTheWorksTabOpens()
        {
            using var app = new MacApp();
            app.SignIn();
            var strips = app.Part<NSTableView>(app.Screen, "tblStrips");
            app.WaitUntil(() => strips.RowCount > 0, "the strips");
            var cell = Enumerable.Range(0, app.Read(() => (int)strips.RowCount)).Select(row => app.Read(() => strips.GetView(0, row, true) as StripCell))
                .First(stripCell => app.Part<NSTextField>(stripCell, "lbl").StringValue == "Composers");
            var items = app.Part<NSCollectionView>(cell, "collectionView");
            var source = (StripCellSource)items.DataSource;
            var bach = app.WaitFor(() => source.Items.OfType<ContentItemViewModel>().FirstOrDefault(i => i.Header == "Johann Sebastian Bach"), "Bach");
            app.Click(app.Read(() => items.ItemAtIndex(source.Items.IndexOf(bach)).View));
            app.WaitForViewModel<ArtistViewModel>();

            var header = app.Part<ArtistHeader>(app.Screen, "_header");
            app.WaitUntil(() => header.TotalDuration.StringValue == "121 Followers", "the artist's followers");

            // With its playlist the page opens on the library tab; the Discover button shows the works.
            var tabView = app.Part<NSTabView>(app.Screen, "tabView");
            var library = app.Part<NSTabViewItem>(app.Screen, "tabItemLibrary");
            app.WaitUntil(() => tabView.Selected == library, "the library tab");
            var discover = app.Part<ViewWithCommand>(app.Screen, "_btnTabDiscover");
            Assert.False(app.Read(() => discover.Hidden));
            app.Click(discover);
            Assert.Same(app.Part<NSTabViewItem>(app.Screen, "tabItemDiscover"), app.Read(() => tabView.Selected));
            Assert.True(app.Read(() => discover.Enabled));
        }
    }
}
