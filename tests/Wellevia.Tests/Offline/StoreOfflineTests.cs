using System;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Shared;
using Wellevia.Tests.Mac;
using Xunit;

namespace Wellevia.Tests.Offline
{
    /// <summary>
    /// Storing a part offline in the running app: the part's menu queues it, the background
    /// download caches its pages, the You tab's offline list shows it downloaded, a click on its row
    /// opens it in the score viewer, and its menu deletes it with its pages.
    /// </summary>
    public class StoreOfflineTests
    {
        [Fact]
        public async Task PartStoredFromItsMenuIsDownloadedListedAndDeleted()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");

            // A work from the discover screen's new releases; its piano part's menu stores the part offline.
            var strips = app.Part<NSTableView>(app.Screen, "tblStrips");
            app.WaitUntil(() => strips.RowCount > 0, "the strips");
            var strip = Enumerable.Range(0, app.Read(() => (int)strips.RowCount)).Select(row => app.Read(() => strips.GetView(0, row, true) as StripCell))
                .First(cell => app.Part<NSTextField>(cell, "lbl").StringValue == "New releases");
            var works = app.Part<NSCollectionView>(strip, "collectionView");
            var source = (StripCellSource)works.DataSource;
            var work = app.WaitFor(() => source.Items.OfType<ContentItemViewModel>().FirstOrDefault(item => item.Header == "Maple Leaf Rag"), "the work");
            app.Click(app.Read(() => works.ItemAtIndex(source.Items.IndexOf(work)).View));
            var edition = app.WaitForViewModel<EditionViewModel>();
            var parts = app.Part<NSTableView>(app.Screen, "tblParts");
            app.WaitUntil(() => parts.RowCount == 2, "the work's parts");
            var piano = app.Read(() => (PartCell)parts.GetView(0, 1, false));
            var name = app.Part<NSTextField>(piano, "lblPartName");
            Assert.Equal("PIANO", app.Read(() => name.StringValue));
            app.Click(app.Part<NSView>(piano, "viewCommandContextMenu"));
            app.Pick("Store offline");
            app.WaitUntil(() => app.Log.Contains("Successfully queued"), "the part queued");

            // The You tab's offline list shows it, waiting for its download.
            app.Click(app.Window.BtnTabYou);
            app.WaitForViewModel<MyLibraryViewModel>();
            var menu = app.Part<NSTableView>(app.Screen, "tblMenuItems");
            app.WaitUntil(() => menu.RowCount > 0, "the library menu");
            var areas = app.Read(() => (LibraryItemsTableSource<MyLibraryMenuItem, MyLibraryMenuItemView>)menu.Source);
            var offline = app.Read(() => Enumerable.Range(0, (int)menu.RowCount).Single(i => ((MyLibraryMenuItem)areas.GetItemAt(i)).TabType == UserTabType.Offline));
            app.Click(app.Part<ViewWithCommand>(app.Read(() => menu.GetView(0, offline, true)), "viewCommand"));
            app.WaitForViewModel<UserOfflineViewModel>();
            var list = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => list.RowCount == 1, "the stored part");
            Assert.Equal("Maple Leaf Rag", app.Read(() => list.GetView(0, 0, true).ViewWithType<LibraryCellView>()?.TxtFldTitle.StringValue));
            string Status()
            {
                var field = app.Part<NSTextField>(app.Read(() => list.GetView(0, 0, true)), "lblStatus");
                return app.Read(() => field.StringValue);
            }
            Assert.Equal("Pending", Status());

            // Billing answers unpaid: the test's own call gives the user the subscription the background
            // download needs. The download caches the part's two pages, and the shown row follows it.
            await Mvx.IoCProvider.Resolve<IUserProfileManager>().SaveSubscriptionReceiptLocal(new ReceiptModel
                { Type = StoreType.Stripe, State = ReceiptState.Valid, ExpiredAt = DateTime.UtcNow.AddDays(1) });
            var id = edition.Parts[1].Version;
            var items = Mvx.IoCProvider.Resolve<IKdaItemDataStore>();
            app.WaitUntil(() => items.GetItemAsync(id).Result?.DownloadStatus == (int)DownloadStatus.Downloaded, "the download");
            var keys = Mvx.IoCProvider.Resolve<ICacheKeyGenerator>();
            Assert.True(await Mvx.IoCProvider.Resolve<IScoreDiskCacheFactory>().Get(keys.Get(id)).ExistsAsync(keys.Get("pt-joplin-maple-pf-p2")));
            for (var tries = 0; Status() != "Available offline"; tries++)
            {
                Assert.True(tries < 100, "the row shows the download");
                System.Threading.Thread.Sleep(100);
            }
            var arrow = app.Part<NSButton>(app.Read(() => list.GetView(0, 0, true)), "viewArrow");
            Assert.Equal(NSCellStateValue.On, app.Read(() => arrow.State));

            // A click on the row opens the stored part in the score viewer; the window's Back goes back to the list.
            app.Click(app.Part<ViewWithCommand>(app.Read(() => list.GetView(0, 0, true)), "contentView"));
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == id, "the stored part in the viewer");
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitForViewModel<UserOfflineViewModel>();
            list = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => list.RowCount == 1, "the stored part listed again");

            // Its menu (the row's menu button) deletes it: the list is empty, says so, and the pages are gone.
            app.Click(app.Part<ViewWithCommand>(app.Read(() => list.GetView(0, 0, true)), "viewActionContainer"));
            app.Pick("Delete");
            app.WaitForViewModel<UserOfflineViewModel>();
            list = app.Part<NSTableView>(app.Screen, "tblView");
            var noItems = app.Part<NSTextField>(app.Screen, "lblNoItems");
            app.WaitUntil(() => list.RowCount == 0 && !noItems.Hidden, "the part out of the list, the sentence shown");
            Assert.Equal("You have no music stored offline.", app.Read(() => noItems.StringValue));
            Assert.False(await Mvx.IoCProvider.Resolve<IScoreDiskCacheFactory>().Get(keys.Get(id)).ExistsAsync(keys.Get("pt-joplin-maple-pf-p2")));
        }
    }
}
