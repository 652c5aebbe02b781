using System;
using System.IO;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Update;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The update gate at the start: the CMS settings name the last and the lowest supported
    /// version; the app's own version comes from its bundle. The offer's Skip is remembered: the
    /// next start of the same install goes straight on.
    /// </summary>
    public class UpdateGateTests
    {
        [Fact]
        public void AnOlderVersionOffersTheUpdateWithSkipAndATooOldOneOnlyTheUpdate()
        {
            var info = (NSMutableDictionary)NSBundle.MainBundle.InfoDictionary;
            var version = info["CFBundleShortVersionString"];
            try
            {
                info["CFBundleShortVersionString"] = new NSString("2.0");
                string config, data;
                using (var app = new MacApp())
                {
                    config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                    data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                    app.WaitForViewModel<ForceUpdateViewModel>();
                    Assert.Equal("A new version is available", app.Part<NSTextField>(app.Screen, "title").StringValue);
                    var skip = app.Part<NSView>(app.Part<NSView>(app.Screen, "_navigationView"), "skip");
                    Assert.False(app.Read(() => skip.Hidden));
                    app.Click(skip);
                    app.WaitForViewModel<CustomLoginViewModel>();
                }

                // The same install starts again: its settings and data are those the first run left.
                using (var app = new MacApp(() =>
                {
                    Copy(config, Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"));
                    Copy(data, Environment.GetEnvironmentVariable("XDG_DATA_HOME"));
                }))
                {
                    app.WaitForViewModel<CustomLoginViewModel>();
                    Assert.DoesNotContain("Soft update", app.Log);
                }

                info["CFBundleShortVersionString"] = new NSString("0.9");
                using (var app = new MacApp())
                {
                    app.WaitForViewModel<ForceUpdateViewModel>();
                    var skip = app.Part<NSView>(app.Part<NSView>(app.Screen, "_navigationView"), "skip");
                    Assert.True(app.Read(() => skip.Hidden));
                    Assert.Contains("Force update to 3.2", app.Log);
                }
            }
            finally
            {
                info["CFBundleShortVersionString"] = version;
            }
        }

        private static void Copy(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                if (file.EndsWith(".txt"))
                    continue; // the log, which the next run writes afresh
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }
}
