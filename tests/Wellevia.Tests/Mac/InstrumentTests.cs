using System.Linq;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The instruments a user plays, chosen and configured in the running app: the selection popup
    /// lists the server's instruments and the user's own, a picked instrument is configured in its
    /// popup and saved to the profile.
    /// </summary>
    public class InstrumentTests
    {
        [Fact]
        public void PickedInstrumentIsConfiguredAndSavedToTheProfile()
        {
            using var app = new MacApp();
            app.SignIn();
            app.Click(app.Part<ViewWithCommand>(app.Screen, "PersonalizeButton"));
            var selection = app.WaitFor(() => app.Window.ActivePopups.OfType<UserInstrumentSelectionPopup>().FirstOrDefault(), "the instrument selection");
            var viewModel = (InstrumentSelection2ViewModel)selection.ViewModel;

            // The server's instruments to choose from, and the one the user plays.
            var collection = app.Part<NSCollectionView>(selection, "collectionInstruments");
            app.WaitUntil(() => collection.DataSource.GetNumberofItems(collection, 0) == 7, "the server's instruments");
            var tiles = app.Read(() => Enumerable.Range(0, 7).Select(i => (InstrumentView)collection.ItemAtIndex(i).View).ToList());
            Assert.Equal(new[] { "Full score", "Violin", "Viola", "Cello", "Piano", "Flute", "Clarinet" }, app.Read(() => tiles.Select(tile => tile.TitleLabel.StringValue).ToList()));
            var chosen = app.Part<NSTableView>(selection, "tblSelectedInstruments");
            app.WaitUntil(() => chosen.RowCount == 1, "the instrument the user plays");
            Assert.Equal("Violin", app.Read(() => ((InstrumentRow)chosen.GetView(0, 0, true)).TitleLabel.StringValue));

            // Picking the cello opens its configuration; the chosen genre is saved with it.
            app.Click(tiles[3]);
            var details = app.WaitFor(() => app.Window.ActivePopups.OfType<UserInstrumentDetailsPopup>().FirstOrDefault(), "the cello's configuration");
            Assert.Equal("Cello", app.Part<NSTextField>(details, "lblTopInstrument").StringValue);
            var genres = app.Part<NSTableView>(details, "tblViewGenre");
            app.WaitUntil(() => genres.RowCount > 1, "the genres");
            app.Click(app.Read(() => genres.GetView(0, 1, true)));
            app.Click(app.Part<RoundedButton>(details, "_addInstrumentButton"));

            app.WaitUntil(() => !app.Window.ActivePopups.Contains(details) && chosen.RowCount == 2, "the cello among the chosen instruments");
            var profiles = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            var cello = app.WaitFor(() => profiles.Profile.Instruments.FirstOrDefault(instrument => instrument.Uic == "1103"), "the cello in the profile");
            Assert.Equal(new[] { GenreType.Classical }, cello.Genres);

            // Picking it again drops it from the profile.
            app.Click(tiles[3]);
            app.WaitUntil(() => profiles.Profile.Instruments.All(instrument => instrument.Uic != "1103") && chosen.RowCount == 1, "the cello dropped");
        }
    }
}
