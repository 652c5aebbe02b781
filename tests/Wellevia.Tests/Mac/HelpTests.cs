using System.Linq;
using AppKit;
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
    }
}
