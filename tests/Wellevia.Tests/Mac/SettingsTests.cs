using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The settings screen from the You tab's menu: its sliders show the stored settings, and a
    /// slider moved snaps to its step and is stored as the screen goes away.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void MovedScrollSpeedSliderIsStored()
        {
            using var app = new MacApp();
            app.SignIn();
            // The sign-in's sync (its pull of the stored settings) ends first.
            ServerLog.WaitUntilQuiet();
            var you = app.OpenYou();
            app.Click(app.Window.BtnContextMenu);
            app.Pick("Settings");
            app.WaitForViewModel<SettingsViewModel>();
            var screen = app.Screen;
            var label = app.Part<NSTextField>(screen, "scoreViewerFullWidthScrollSpeedLabel");
            Assert.Equal("Scroll speed for fit to width", app.Read(() => label.StringValue));
            var speed = app.Part<NSSlider>(screen, "scoreViewerFullWidthScrollSpeedSlider");
            var sections = app.Part<NSSlider>(screen, "scoreViewerFullWidthIgnorePageSectionsSlider");
            // The user's stored settings (another test's logout may have pushed some for this user).
            var stored = Mvx.IoCProvider.Resolve<IUserSettingsService>();
            Assert.Equal(((int)System.Math.Round(stored.FullWidthScoreScrollSpeedMultiplier * 100), 10d, 100d), app.Read(() => ((int)speed.IntValue, speed.MinValue, speed.MaxValue)));
            Assert.Equal((int)System.Math.Round(stored.MeaninglessPageSectionRatio * 10), app.Read(() => (int)sections.IntValue));

            // Dragged to 15, the slider snaps to the lowest step.
            app.OnMainThread(() =>
            {
                speed.IntValue = 15;
                speed.PerformClick(null);
            });
            Assert.Equal(10, app.Read(() => (int)speed.IntValue));
            app.Click(app.Window.BtnTabDiscover);
            app.WaitForViewModel<MainViewModel>();
            Assert.Equal(0.1, Mvx.IoCProvider.Resolve<IUserSettingsService>().FullWidthScoreScrollSpeedMultiplier, 3);
        }
    }
}
