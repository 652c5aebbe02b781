using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The uploads list of the You tab: its floating button uploads a chosen file, which the list
    /// then shows under its title, with no no-uploads sentence; the row's menu renames it (saved on
    /// the server) and deletes it.
    /// </summary>
    public class UploadTests
    {
        [Fact]
        public void AFileIsUploadedRenamedAndDeletedFromTheList()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            var uploads = app.OpenFromYouMenu<UserUploadsViewModel>(UserTabType.Uploads);

            var file = Path.Combine(Path.GetTempPath(), "Etude in C " + System.Guid.NewGuid().ToString("N").Substring(0, 6) + ".pdf");
            File.WriteAllBytes(file, System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n"));
            NSSavePanel.NextChoice = NSUrl.FromFilename(file);
            app.Click(app.Part<ViewWithCommand>(app.Screen, "commandFloatingButton"));

            app.WaitUntil(() => uploads.Items.Any(item => item.Title == Path.GetFileNameWithoutExtension(file)), "the uploaded file in the list");
            // The title counts the uploads listed.
            Assert.Equal($"Your uploads ({app.Read(() => uploads.Items.Count)})", app.Read(() => uploads.Title));
            // The no-uploads sentence goes as the first upload comes.
            var noItems = app.Part<NSTextField>(app.Screen, "lblNoItems");
            app.WaitUntil(() => noItems.Hidden, "the no-uploads sentence hidden");
            // One row for the one upload, also where the list's page loads while it is made.
            Assert.Single(app.Read(() => uploads.Items.Where(item => item.Title == Path.GetFileNameWithoutExtension(file)).ToList()));
            var id = app.Read(() => uploads.Items.First(item => item.Title == Path.GetFileNameWithoutExtension(file)).Id);

            // Rename: the row's menu, Edit, a new title saved in the upload popup.
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            UploadCell Row() => app.Read(() => (UploadCell)table.GetView(0, uploads.Items.ToList().FindIndex(item => item.Id == id), true));
            app.Click(app.Part<ViewWithCommand>(Row(), "viewActionContainer"));
            app.Pick("Edit");
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<UploadPopupView>().FirstOrDefault(), "the upload popup");
            var title = app.Part<NSTextField>(popup, "txtTitle");
            app.Type(title, "Etude in C, fingered");
            app.Click(app.Part<NSView>(popup, "_btnUpload"));
            app.WaitUntil(() => ServerLog.Count(@"Request finished HTTP/1.1 PUT http://\S+/v3/uploads/" + id + " - 200") == 1 && uploads.Items.Any(item => item.Id == id && item.Title == "Etude in C, fingered"), "the renamed upload");

            // Delete: the row's menu, Delete, confirmed.
            app.Click(app.Part<ViewWithCommand>(Row(), "viewActionContainer"));
            app.Pick("Delete");
            app.WaitUntil(() => ServerLog.Count(@"Request finished HTTP/1.1 DELETE http://\S+/v3/uploads/" + id + " - 200") == 1
                && uploads.Items.All(item => item.Id != id), "the upload deleted and gone from the list");
        }
    }
}
