using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Update;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The update gate at the start: the CMS settings name the last and the lowest supported
    /// version; the app's own version comes from its bundle.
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
                using (var app = new MacApp())
                {
                    app.WaitForViewModel<ForceUpdateViewModel>();
                    Assert.Equal("A new version is available", app.Part<NSTextField>(app.Screen, "title").StringValue);
                    var skip = app.Part<NSView>(app.Part<NSView>(app.Screen, "_navigationView"), "skip");
                    Assert.False(app.Read(() => skip.Hidden));
                    app.Click(skip);
                    app.WaitForViewModel<CustomLoginViewModel>();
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
    }
}
