using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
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
            ScoreViewerTests.OpenPart(app, "VIOLIN I");
            Assert.False(app.Read(() => app.Window.BtnHelp.Hidden));
            app.Click(app.Window.BtnHelp);

            var help = app.WaitFor(() => app.Window.ActivePopups.OfType<HelpPopupView>().LastOrDefault(), "the help");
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
