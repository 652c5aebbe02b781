using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The uploads list of the You tab: its floating button uploads a chosen file, which the list
    /// then shows under its title.
    /// </summary>
    public class UploadTests
    {
        [Fact]
        public void AFileChosenWithTheListsButtonIsUploadedAndListed()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            app.Click(app.Window.BtnTabYou);
            var you = app.WaitForViewModel<MyLibraryViewModel>();
            app.WaitUntil(() => you.IsRegistered, "the signed-in user's library");
            var menu = app.Part<NSTableView>(app.Screen, "tblMenuItems");
            app.WaitUntil(() => menu.RowCount > 0, "the library menu");
            var source = app.Read(() => (LibraryItemsTableSource<MyLibraryMenuItem, MyLibraryMenuItemView>)menu.Source);
            var row = app.Read(() => Enumerable.Range(0, (int)menu.RowCount).Single(i => ((MyLibraryMenuItem)source.GetItemAt(i)).TabType == UserTabType.Uploads));
            var entry = app.Read(() => (MyLibraryMenuItemView)menu.GetView(0, row, true));
            app.Click(app.Part<ViewWithCommand>(entry, "viewCommand"));
            var uploads = app.WaitForViewModel<UserUploadsViewModel>();
            var before = app.Read(() => uploads.Items.Count);

            var file = Path.Combine(Path.GetTempPath(), "Etude in C " + System.Guid.NewGuid().ToString("N").Substring(0, 6) + ".pdf");
            File.WriteAllBytes(file, System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n"));
            NSSavePanel.NextChoice = NSUrl.FromFilename(file);
            app.Click(app.Part<ViewWithCommand>(app.Screen, "commandFloatingButton"));

            app.WaitUntil(() => uploads.Items.Count == before + 1, "the uploaded file in the list");
            Assert.Contains(app.Read(() => uploads.Items.ToList()), item => item.Title == Path.GetFileNameWithoutExtension(file));
            Assert.StartsWith("Your uploads", app.Read(() => uploads.Title));
        }
    }
}
