using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utilities;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.Tables.Libraries.Playlists;
using Wellevia.ClientApp.Mac.Tables.LibraryTracks;
using Wellevia.ClientApp.Core.Resources;


namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Lists the user's playlists in a table; the base class builds the table from GetTableSource
    /// and calls the two Initialize methods below.
    /// </summary>
    public class LibraryPlaylistsView : LibraryTableView<LibraryPlaylistsViewModel>
    {
        protected override bool SortEnabled => true;

        protected override bool IsToolbarContextMenuVisible => true;

        /// <summary>
        /// Builds the table source for the view model's resource and forwards each row's play click
        /// to the view model, so playback stays in the view model.
        /// </summary>
        protected override Func<NSTableView, LibraryPlaylistsViewModel, NSTableViewSource> GetTableSource =>
            (view, vm) => {
                var source = new ContentMusicPlaylistTableSource(view, vm.Resource);

                source.PlayClicked += vm.PlayPlaylist;

                return source;
            };

        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<LibraryPlaylistsView, LibraryPlaylistsViewModel>();

            // The context menu button is enabled only while a playlist is selected and hidden in
            // selection mode, so it shows only outside selection mode.
            set.Bind(menuController).For(v => v.Enabled).To(vm => vm.IsAnyPlaylistSelected);
            set.Bind(menuController).For(v => v.Visible).ByCombining(
                new MvxInverseBoolValueConverter(),
                vm => vm.SelectionMode);

            set.Bind(this.createCommand).To(vm => vm.CreateCommand);
            set.Bind(this.createCommand).For(v => v.Visible).To(vm => vm.CapabilityCreatePlaylist);

            set.Bind(this.actionsButton).To(vm => vm.PlaylistsActionsCommand);


            // Play all and shuffle need at least one playlist and are hidden in selection mode,
            // where the selection buttons take their place.
            set.Bind(this.playAll).For(v => v.BindEnabled).To(vm => vm.IsThereAnyPlaylist);
            set.Bind(this.playAll).For(v => v.BindVisible).ByCombining(
                new MvxInverseBoolValueConverter(),
                vm => vm.SelectionMode);
            set.Bind(this.playAll).To(vm => vm.PlayAllCommand);

            set.Bind(this.randomize).For(v => v.BindEnabled).To(vm => vm.IsThereAnyPlaylist);
            set.Bind(this.randomize).For(v => v.BindVisible).ByCombining(
                new MvxInverseBoolValueConverter(),
                vm => vm.SelectionMode);
            set.Bind(this.randomize).To(vm => vm.PlayShuffleCommand);

            set.Bind(this.playSelected).To(vm => vm.PlaySelectedCommand);

            set.Bind(tableView).For(BindingConstants.DataSource).To(vm => vm.TableSource);
            set.Bind(tableView).For(BindingConstants.DoubleClick).To(vm => vm.PlaylistClickedCommand);

            set.Bind(this.selectAll).For(v => v.Visible).To(vm => vm.SelectionMode);
            set.Bind(this.selectAll).To(vm => vm.SelectAllCommand);
            // Select all turns off once every playlist is selected, so it cannot be pressed again
            // with nothing left to add.
            set.Bind(this.selectAll).For(v => v.BindEnabled).To(vm => vm.AllPlaylistsSelected).WithConversion(
                new MvxInverseBoolValueConverter());

            set.Bind(this.selectNone).For(v => v.Visible).To(vm => vm.SelectionMode);
            set.Bind(this.selectNone).To(vm => vm.SelectNoneCommand);

            set.Bind(this.cancelSelection).For(v => v.Visible).To(vm => vm.SelectionMode);
            // The caption switches between the cancel and done strings depending on
            // EditButtonClickedLessThanXMinutesBeingShown.
            set.Bind(this.cancelSelection).For(v => v.BindText).ByCombining(
                new MvxBooleanToResourceValueConverter<DoneLocalisation>("CancelText", "DoneText", true), 
                vm => vm.EditButtonClickedLessThanXMinutesBeingShown);
            set.Bind(this.cancelSelection).For(v => v.BindVisible).ByCombining(
                new MvxInverseBoolValueConverter(),
                vm => vm.IsAnyPlaylistSelected);
            set.Bind(this.cancelSelection).To(vm => vm.CancelSelectionCommand);

            // Two visibility bindings target the edit button; the combined one below also depends
            // on selection state and selection mode.
            set.Bind(this.editButton).For(v => v.BindVisible).ByCombining(
                new MvxBoolValueConverter(),
                vm => vm.IsThereAnyPlaylist);
            set.Bind(this.editButton).To(vm => vm.EnterEditModeCommand);
            set.Bind(this.editButton).For(v => v.BindVisible)
                .ByCombining(new CombinedNotInverseConverter(), vm => vm.IsAnyPlaylistSelected, vm => vm.SelectionMode);
            set.Bind(this.editButton).For(v => v.BindText).ByCombining(
                new MvxBooleanToResourceValueConverter<DoneLocalisation>("EditText", "DoneText", true), 
                vm => vm.EditButtonClickedLessThanXMinutesBeingShown);
            set.Bind(this.editButton).For(v => v.BindNoInternetTooltip).To(vm => vm.EditButtonNoInternetTooltip);

            set.Bind(this.deleteSelection).For(v => v.Visible).ByCombining(
                new MvxInverseBoolValueConverter(),
                vm => vm.IsAnyPlaylistSelected);
            set.Bind(this.deleteSelection).To(vm => vm.DeleteSelectedCommand);

            set.Bind(this.actionsButton).For(v => v.BindVisible)
                .ByCombining(new MvxInverseBoolValueConverter(), vm => vm.SelectionMode);
            set.Bind(this.actionsButton).To(vm => vm.PlaylistsActionsCommand);

            // A confirmed delete from the score viewer runs the delete command; a cancelled one
            // goes back to edit mode so the selection is kept.
            set.Bind(this.scoreViewerApiService)
                .For(v => v.OnDeleteConfirmed)
                .To(vm => vm.DeleteSelectedCommand);

            set.Bind(this.scoreViewerApiService)
               .For(v => v.OnDeleteCanceled)
               .To(vm => vm.EnterEditModeCommand);


            // Apply binds the table's data source first; ReloadData then makes the table draw with
            // it.
            set.Apply();
            tableView.ReloadData();
        }

        /// <summary>
        /// Assigns the commands directly as well as binding them, so each control has a command as
        /// soon as it is created, even before the bindings update.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            createCommand.Command = DataContext.CreateCommand;
            menuController.Command = DataContext.MenuControllerCommand;
            playSelected.Command = DataContext.PlayCollectionCommand;
            selectAll.Command = DataContext.SelectAllCommand;
            selectNone.Command = DataContext.SelectNoneCommand;
            cancelSelection.Command = DataContext.CancelSelectionCommand;
            editButton.Command = DataContext.EnterEditModeCommand;
            deleteSelection.Command = DataContext.DeleteSelectedCommand;
            actionsButton.Command = DataContext.PlaylistsActionsCommand;
            scoreViewerApiService.Command = DataContext.OnScoreViewerActionsConfirmedCommand;
        }
    }
}
