using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The discover screen's strips in the running app: a tile shows its item's title, the strip's
    /// arrows page it, and the strip's "view all" label opens the whole list. Offline the screen
    /// shows its notice instead, whose Try again loads the strips again; so does the search tab.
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

            // The arrows page the strip, within its tiles: laid out 400 points wide over tiles 1000
            // wide (the stand-in lays nothing out), Next shows the next 400 points, then the last
            // 400, and Prev goes back a page.
            var strip = app.Read(() => items.EnclosingScrollView);
            app.OnMainThread(() => (strip.Frame, items.Frame) = (new CGRect(0, 0, 400, 240), new CGRect(0, 0, 1000, 240)));
            var pages = new List<double>();
            foreach (var arrow in new[] { "btnNext", "btnNext", "btnPrev" })
            {
                app.Click(app.Part<ViewWithCommand>(cell, arrow));
                pages.Add(app.Read(() => (double)strip.ContentView.Bounds.X));
            }
            Assert.Equal(new[] { 400d, 600, 200 }, pages);
            // The wheel: a vertical turn is dropped, and a sideways one after it still scrolls.
            app.OnMainThread(() => strip.ScrollWheel(new NSEvent { Type = NSEventType.ScrollWheel, DeltaY = 4, ScrollingDeltaY = 4 }));
            app.OnMainThread(() => strip.ScrollWheel(new NSEvent { Type = NSEventType.ScrollWheel, DeltaX = -40, ScrollingDeltaX = -40 }));
            Assert.Equal(240d, app.Read(() => (double)strip.ContentView.Bounds.X));

            // The "view all" label opens the strip's whole list.
            var viewAll = app.Part<WelleviaTextField>(cell, "lblViewAll");
            Assert.Equal("View all", app.Read(() => viewAll.StringValue));
            app.OnMainThread(() => viewAll.MouseDown(null));
            var all = app.WaitForViewModel<ContentStripAllViewModel>();
            app.WaitUntil(() => all.Items.Count > 0, "the strip's items");
        }

        [Fact]
        public void TheOfflineNoticeShowsOnlyOfflineAndItsTryAgainLoadsTheStripsAgain()
        {
            var network = new Network();
            CrossConnectivity.Current = network;
            try
            {
                using var app = new MacApp();
                app.SignIn();
                bool Shown(NSView notice) => !app.Read(() => notice.Hidden);
                NSView Notice() => app.Part<NSView>(app.Screen, "viewOfflineContainer");
                Assert.False(Shown(Notice()));
                app.OpenYou();
                Assert.False(Shown(Notice()));
                app.Click(app.Window.BtnTabSearch);
                app.WaitForViewModel<SearchExViewModel>();
                var tabs = app.Part<NSTabView>(app.Part<SearchView>(app.Screen, "_titleSearchView"), "_tabcontrol");
                Assert.IsType<SearchBlankView>(app.Read(() => tabs.Selected?.View));

                // The network goes: the discover screen shows its notice (and loads what it can).
                app.Click(app.Window.BtnTabDiscover);
                app.WaitForViewModel<MainViewModel>();
                var notice = Notice();
                const string load = @"POST \S+/v3/strip/composers ";
                var loads = ServerLog.Count(load);
                app.OnMainThread(() => network.Change(false));
                app.WaitUntil(() => !notice.Hidden && ServerLog.Count(load) > loads, "the offline notice");

                // Its Try again loads the strips again.
                loads = ServerLog.Count(load);
                app.Click(app.Part<ViewWithCommand>(app.Part<OfflineView>(app.Screen, "_offlineView"), "viewCommand"));
                app.WaitUntil(() => ServerLog.Count(load) > loads, "the strips loaded again");

                // Offline, the You screen shows its notice too; while it is shown, the notice follows
                // the network, and the network's return loads the strip.
                app.OpenYou();
                notice = Notice();
                Assert.True(Shown(notice));
                const string strip = @"POST \S+/v1/user/\S+/library/recentlyplayed ";
                loads = ServerLog.Count(strip);
                app.OnMainThread(() => network.Change(true));
                app.WaitUntil(() => notice.Hidden && ServerLog.Count(strip) > loads, "the notice gone and the strip loaded");
                app.OnMainThread(() => network.Change(false));
                app.WaitUntil(() => !notice.Hidden, "the notice again");

                // So does the search tab, with its texts, until the network comes back.
                app.Click(app.Window.BtnTabSearch);
                app.WaitForViewModel<SearchExViewModel>();
                var search = app.Part<SearchView>(app.Screen, "_titleSearchView");
                tabs = app.Part<NSTabView>(search, "_tabcontrol");
                var offline = app.Part<SearchOfflineView>(search, "_searchOffline");
                Assert.Same(offline, app.Read(() => tabs.Selected?.View));
                var texts = new[] { "lblTitle", "lblDescription", "lblButton" }.Select(label => app.Part<NSTextField>(app.Read(() => offline.OfflineView), label));
                Assert.Equal(new[] { "You are offline", "Please check your connection", "Try again" }, texts.Select(text => app.Read(() => text.StringValue)));
                app.OnMainThread(() => network.Change(true));
                Assert.IsType<SearchBlankView>(app.Read(() => tabs.Selected?.View));
            }
            finally
            {
                CrossConnectivity.Current = null;
            }
        }

        /// <summary>A network the test takes away, as the system would report it.</summary>
        private sealed class Network : IConnectivity
        {
            public event ConnectivityChangedEventHandler ConnectivityChanged;

            public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

            public bool IsConnected { get; private set; } = true;

            public IEnumerable<ConnectionType> ConnectionTypes => new[] { ConnectionType.Desktop };

            public IEnumerable<ulong> Bandwidths => new ulong[0];

            public void Change(bool connected)
            {
                IsConnected = connected;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
                ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs { IsConnected = connected, ConnectionTypes = ConnectionTypes });
            }

            public void Dispose()
            {
            }
        }
    }
}
