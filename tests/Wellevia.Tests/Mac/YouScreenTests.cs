using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The You screen opens at any moment: right after the profile's save, Discover and You clicked
    /// in the same pass of the main loop, the screen comes and the main thread stays free.
    /// </summary>
    public class YouScreenTests
    {
        [Fact]
        public void YouScreenOpensRightAfterAProfileSave()
        {
            using var app = new MacApp();
            app.SignIn();
            var window = app.Window;
            var you = app.OpenYou();
            app.Click(window.BtnEdit);
            app.WaitUntil(() => you.IsEditMode, "the profile's edit");
            var header = app.Part<ProfileHeader>(app.Screen, "_profileHeader");
            app.Type(app.Part<NSTextField>(header, "lblEditName"), "Anna Berg");
            var save = app.Part<ViewWithCommand>(header, "viewCommandSave");

            app.OnMainThread(() =>
            {
                save.MouseDown(null);
                window.BtnTabDiscover.PerformClick(null);
                window.BtnTabYou.PerformClick(null);
            });

            var again = app.WaitForViewModel<MyLibraryViewModel>();
            app.WaitUntil(() => again.IsRegistered && !again.IsEditMode, "the You screen's profile");
            var profile = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            app.WaitUntil(() => profile.Profile?.LastName == "Berg", "the saved name");
        }
    }
}
