using System;
using System.Linq;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The settings screen from the You tab's menu: its sliders show the stored settings, and a
    /// slider moved snaps to its step and is stored as the screen goes away. The changed entry is
    /// pushed (here by the log-out's sync), and a second install of the user pulls it at its
    /// sign-in: it wins over the defaults, and neither install adds another entry, locally or on
    /// the server.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void AMovedSliderIsStoredAndASecondInstallKeepsTheStoredSettingsEntry()
        {
            using (var first = new MacApp())
            {
                first.SignIn("ben@example.com", "piano456");
                // The sign-in's sync (its pull of the stored settings) ends first.
                ServerLog.WaitUntilQuiet();
                var speed = OpenSettingsSpeed(first);
                var screen = first.Screen;
                var label = first.Part<NSTextField>(screen, "scoreViewerFullWidthScrollSpeedLabel");
                Assert.Equal("Scroll speed for fit to width", first.Read(() => label.StringValue));
                var sections = first.Part<NSSlider>(screen, "scoreViewerFullWidthIgnorePageSectionsSlider");
                // The user's stored settings (another test's logout may have pushed some for this user).
                var userSettings = Mvx.IoCProvider.Resolve<IUserSettingsService>();
                // The defaults show as their nearest steps: the fastest speed (1.0 of 0.1 to 1.0) and
                // the medium sections (0.3 of 0.1 to 0.4).
                Assert.Equal((60, 10d, 60d), first.Read(() => ((int)speed.IntValue, speed.MinValue, speed.MaxValue)));
                Assert.Equal((3, 1d, 5d), first.Read(() => ((int)sections.IntValue, sections.MinValue, sections.MaxValue)));

                // Dragged to 15, the slider snaps to the lowest step; then moved to the middle one;
                // the sections' short step, then the long one.
                Move(first, speed, 15);
                Assert.Equal(10, first.Read(() => (int)speed.IntValue));
                Move(first, speed, 35);
                Move(first, sections, 1);
                Move(first, sections, 5);
                Assert.Equal(5, first.Read(() => (int)sections.IntValue));
                first.OpenYou();
                Assert.Equal((0.46, 0.4), (Math.Round(userSettings.FullWidthScoreScrollSpeedMultiplier, 3), Math.Round(userSettings.MeaninglessPageSectionRatio, 3)));
                first.Click(first.Window.BtnContextMenu);
                first.Pick("Logout");
                first.WaitForViewModel<CustomLoginViewModel>();
                ServerLog.WaitUntilQuiet();
            }

            using var second = new MacApp();
            second.SignIn("ben@example.com", "piano456");
            ServerLog.WaitUntilQuiet();
            var secondSpeed = OpenSettingsSpeed(second);
            Assert.Equal(30, second.Read(() => (int)secondSpeed.IntValue));

            var local = Mvx.IoCProvider.Resolve<IUserProfileDataStore>().GetAll(UserProfileEntryTypes.UserSettings).Result;
            Assert.Contains("\"MeaninglessPageSectionRatio\":0.4", Assert.Single(local).Data);
            var stored = Mvx.IoCProvider.Resolve<IUserProfileSyncApi>().Pull(DateTime.MinValue).Result.Data
                .Where(entry => entry.EntryType == UserProfileEntryTypes.UserSettings).ToList();
            Assert.Equal(local[0].Id, Assert.Single(stored).Id);
        }

        private static void Move(MacApp app, NSSlider slider, int value) => app.OnMainThread(() =>
        {
            slider.IntValue = value;
            slider.PerformClick(null);
        });

        private static NSSlider OpenSettingsSpeed(MacApp app)
        {
            app.OpenYou();
            app.Click(app.Window.BtnContextMenu);
            app.Pick("Settings");
            app.WaitForViewModel<SettingsViewModel>();
            return app.Part<NSSlider>(app.Screen, "scoreViewerFullWidthScrollSpeedSlider");
        }
    }
}
