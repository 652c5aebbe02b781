using System.Linq;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Wellevia.ClientApp.Mac.Views.Popups;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Navigation targets of the running app that had no view: the simple sign-up step, a warning
    /// message, the offline limit, a list's sort menu and the search area's tutorials are each
    /// shown in their view.
    /// </summary>
    public class NavigationTargetTests
    {
        [Fact]
        public void EachTargetIsShownInItsView()
        {
            using var app = new MacApp();
            app.SignIn();
            var navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            app.OnMainThread(() => navigation.Navigate<SimpleSignUpStepViewModel, SignUpParams>(new SignUpParams()));
            var signUp = app.WaitFor(() => app.Screen as SimpleSignUpStepView, "the sign-up step");
            app.OnMainThread(() => navigation.Close(signUp.ViewModel));

            app.OnMainThread(() => navigation.NavigateToMessageWhitePopup("The account could not be created."));
            var message = Popup<MessageWhitePopup>(app);
            Assert.Equal("The account could not be created.", app.Part<NSTextField>(message, "lblMessage").StringValue);

            // The offline limit's OK closes it.
            app.OnMainThread(() => navigation.Navigate<StoreOfflineLimitReachedPopupViewModel>());
            var limit = Popup<StoreOfflineLimitReachedPopupView>(app);
            app.Click(app.Part<NSView>(limit, "_okButton"));
            app.WaitUntil(() => !app.Window.ActivePopups.Contains(limit), "the offline limit closed");

            // The picked sort entry is the menu's choice, and the menu's task completes.
            var sortMenu = app.Read(() => new SortMenuViewModel(SortMenuType.Music));
            var sorted = app.Read(() => Mvx.IoCProvider.Resolve<IDialogService>().ShowContextMenu(sortMenu));
            var sortTable = app.Part<NSTableView>(Popup<SortMenuPopup>(app), "_tblView");
            app.Click(app.Part<NSView>(app.Read(() => sortTable.GetView(0, 2, true)), "viewContent"));
            Assert.True(sorted.Wait(10000) && sorted.Result);
            Assert.Equal(SortMenuItemType.ArtistAscending, sortMenu.SelectedItem.Type);

            // The search screen shows its area's tutorials.
            app.Click(app.Window.BtnTabSearch);
            var tutorials = app.Part<NSTableView>(Popup<TutorialPopup>(app), "TutorialsTableView");
            var tutorial = app.Part<NSTextField>(app.Read(() => tutorials.GetView(0, 0, true)), "TutorialNameLbl");
            Assert.Equal("Filtering", app.Read(() => tutorial.StringValue));
        }

        private static T Popup<T>(MacApp app) where T : BasePopupView =>
            app.WaitFor(() => app.Window.ActivePopups.OfType<T>().LastOrDefault(), typeof(T).Name);
    }
}
