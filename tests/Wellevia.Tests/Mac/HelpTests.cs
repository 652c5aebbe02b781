using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.Tests.ScoreViewer;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The toolbar's Help on the score viewer opens its help, whose tutorials button shows the
    /// score viewer's tutorials.
    /// </summary>
    public class HelpTests
    {
        [Fact]
        public void ToolbarHelpOpensTheScoreViewersHelpAndTutorials()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var score = app.Read(() => app.Window.Title);
            Assert.False(app.Read(() => app.Window.BtnHelp.Hidden));
            // The navigator, on its playlists tab, leaves the score's title and Help in the window, when it shows and after it closes.
            foreach (var text in new[] { "Annotate", "Navigation", "Back" })
                app.OnMainThread(() => page.Click(text));
            var button = app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.NavbarView>().Single().GetNavButton());
            app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
            var navigator = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator");
            var playlistsButton = app.Part<SearchTabbedButton>(navigator, "_playlistsTabButton");
            app.OnMainThread(() => playlistsButton.OnClickAction());
            var tabs = app.Part<Wellevia.ClientApp.Mac.Views.BaseViewController[]>(navigator, "_tabViews");
            app.WaitFor(() => tabs[1], "the playlists tab");
            Assert.Equal(score, app.Read(() => app.Window.Title));
            app.Click(app.Part<ViewWithCommand>(navigator, "Content"));
            Assert.Equal(score, app.Read(() => app.Window.Title));
            Assert.False(app.Read(() => app.Window.BtnHelp.Hidden));
            app.Click(app.Window.BtnHelp);

            var help = app.WaitFor(() => app.Window.ActivePopups.OfType<HelpPopupView>().LastOrDefault(), "the help");
            // Its close button takes it off the window; Help opens it again.
            app.Click(app.Part<NSButton>(help, "btnClose"));
            app.WaitUntil(() => !app.Window.ActivePopups.OfType<HelpPopupView>().Any(), "the help closed");
            app.Click(app.Window.BtnHelp);
            help = app.WaitFor(() => app.Window.ActivePopups.OfType<HelpPopupView>().LastOrDefault(), "the help");
            var title = app.Part<NSTextField>(help, "lblHelpTitle");
            Assert.Equal("Help", app.Read(() => title.StringValue));
            app.Click(app.Part<ViewWithCommand>(help, "btnTutorial"));

            var tutorials = app.Part<NSTableView>(app.WaitFor(() => app.Window.ActivePopups.OfType<TutorialPopup>().LastOrDefault(), "the tutorials"), "TutorialsTableView");
            var first = app.Part<NSTextField>(app.Read(() => tutorials.GetView(0, 0, true)), "TutorialNameLbl");
            Assert.Equal("Turning pages", app.Read(() => first.StringValue));
        }

        /// <summary>
        /// The toolbar's Help on Discover, You and Search shows the tutorials of that screen, under
        /// the playing tutorial's name.
        /// </summary>
        [Fact]
        public void ToolbarHelpOnDiscoverYouAndSearchShowsTheirTutorials()
        {
            using var app = new MacApp();
            app.SignIn();
            ShowsTutorial(app, "Discovering music");
            app.OpenYou();
            ShowsTutorial(app, "Your library");
            // Search shows its first tutorial as it appears; Help shows the ones not seen yet.
            app.Click(app.Window.BtnTabSearch);
            app.WaitForViewModel<SearchExViewModel>();
            Close(app, app.WaitFor(() => app.Window.ActivePopups.OfType<TutorialPopup>().FirstOrDefault(), "the search's tutorials"), "Filtering");
            ShowsTutorial(app, "Saved filters");
        }

        private static void ShowsTutorial(MacApp app, string name)
        {
            app.WaitUntil(() => !app.Window.BtnHelp.Hidden, "the toolbar's Help");
            app.Click(app.Window.BtnHelp);
            Close(app, app.WaitFor(() => app.Window.ActivePopups.OfType<TutorialPopup>().FirstOrDefault(), "the tutorials: " + name), name);
        }

        /// <summary>Reads the tutorials popup's title (the playing tutorial's name), then closes it.</summary>
        private static void Close(MacApp app, TutorialPopup popup, string name)
        {
            var title = app.Part<NSTextField>(popup, "TitleLbl");
            Assert.Equal(name, app.Read(() => title.StringValue));
            app.Click(app.Part<ViewWithCommand>(popup, "CancelClickAreaView"));
            app.WaitUntil(() => !app.Window.ActivePopups.Contains(popup), "the closed tutorials");
        }
    }
}
