/*
 * Drives the main window of the running Mac app. The first test visits the search, You and
 * discover tabs, checking that the context-menu button appears only on You. It opens the first
 * edition in the discover screen's first strip. It then steps back and forward through the
 * segmented control, expecting the very same view model instances. The second test opens a loading
 * popup through the navigation service on the main thread. It checks that the popup sits inside
 * the search screen's view without replacing the screen. After closing it, the screen and view
 * model must be unchanged and the popup's view detached.
 */
using System.Linq;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The main window's toolbar (tabs, back and forward) and the popups shown over its screen,
    /// driven through the running app.
    /// </summary>
    public class MainWindowTests
    {
        [Fact]
        public void TabsOpenTheirScreensAndBackAndForwardGoThroughTheHistory()
        {
            using var app = new MacApp();
            app.SignIn();
            var window = app.Window;

            app.Click(window.BtnTabSearch);
            app.WaitForViewModel<SearchExViewModel>();
            // Only the You tab shows the context menu button: not the search tab, nor the discover screen.
            Assert.True(app.Read(() => window.BtnContextMenu.Hidden));

            app.Click(window.BtnTabYou);
            var you = app.WaitForViewModel<MyLibraryViewModel>();
            Assert.IsType<MyLibraryView>(app.Screen);
            // The context-menu button is checked only once the library reports the user as
            // registered.
            app.WaitUntil(() => you.IsRegistered, "the signed-in user's library");
            Assert.False(app.Read(() => window.BtnContextMenu.Hidden));

            app.Click(window.BtnTabDiscover);
            var discover = app.WaitForViewModel<MainViewModel>();
            Assert.True(app.Read(() => window.BtnContextMenu.Hidden));

            // A work of the first strip, clicked in its strip on the discover screen.
            var strips = app.Part<NSTableView>(app.Screen, "tblStrips");
            // GetView with true makes the strip cell on demand, and WaitFor retries until it
            // exists.
            var cell = app.WaitFor(() => (strips.GetView(0, 0, true) as StripCell), "the first strip");
            var items = app.Part<NSCollectionView>(cell, "collectionView");
            // The first edition among the strip's items, chosen by LinkType rather than position.
            var work = app.WaitFor(() => ((StripCellSource)items.DataSource).Items.OfType<ContentItemViewModel>().FirstOrDefault(item => item.Type == LinkType.Edition), "a work");
            var title = app.Read(() => work.Header);
            // The item's view is found through the item's index in the data source's Items.
            var workView = app.Read(() => items.ItemAtIndex(((StripCellSource)items.DataSource).Items.IndexOf(work)).View);
            app.Click(workView);
            var edition = app.WaitForViewModel<EditionViewModel>();
            // The edition screen must show the clicked item's header as its work title.
            app.WaitUntil(() => edition.WorktitleTitle == title, "the work's title");

            // Back returns to the discover screen, forward to the work again.
            app.OnMainThread(() => window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(window.SegmentControlBackForward);
            // History returns the same discover view model instance, not a new one.
            Assert.Same(discover, app.WaitForViewModel<MainViewModel>());
            // Segment 1 is Forward.
            app.OnMainThread(() => window.SegmentControlBackForward.SelectedSegment = 1);
            app.Click(window.SegmentControlBackForward);
            Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());
        }

        [Fact]
        public void PopupShowsOverTheSearchScreenAndClosesBackToIt()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Window.BtnTabSearch);
            var search = app.WaitForViewModel<SearchExViewModel>();
            var screen = app.Screen;

            var navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            LoadingPopupViewModel loading = null;
            // Navigation starts on the main thread. The popup's view model is assigned once the
            // navigation call returns it.
            app.OnMainThread(async () => loading = await navigation.NavigateToLoadingPopup("Searching"));
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<LoadingPopup>().FirstOrDefault(), "the loading popup");
            Assert.Same(screen, app.Screen);
            // The popup's view is placed inside the current screen's view in the app window, while
            // app.Screen stays the same.
            Assert.True(app.Read(() => popup.View.Superview == screen.View && popup.View.Window == app.Window));

            app.OnMainThread(() => navigation.Close(loading));
            app.WaitUntil(() => !app.Window.ActivePopups.Contains(popup), "the popup to close");
            Assert.Same(screen, app.Screen);
            Assert.Same(search, app.CurrentViewModel);
            // Closing removes the popup's view from its superview.
            Assert.Null(app.Read(() => popup.View.Superview));
        }
    }
}
