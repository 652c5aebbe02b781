using System;
using System.IO;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Update;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The update offer's Skip is remembered: the next start of the same install goes straight on.
    /// </summary>
    public class UpdateSkipTests
    {
        [Fact]
        public void SkippedVersionIsNotOfferedAgainOnTheNextStart()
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
                    app.Click(app.Part<NSView>(app.Part<NSView>(app.Screen, "_navigationView"), "skip"));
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
