/*
 * Drives the create-playlist popup, which has a name field, a public/private toggle, and create
 * and close controls wired to a PlaylistPopupViewModel. InitializeBindings first subscribes to the
 * view model's property changes and calls InitializeOutlets for texts and the two-way name
 * binding. It then turns mouse-downs on the toggle, create and close views into command calls,
 * keeping each subscription in Disposables. The toggles are repainted from the view model's
 * IsPublic, once at setup and again whenever it changes, not directly from the clicks. Each edit
 * of the name field clears the validation text and cuts the name back to the view model's length
 * limit.
 */
using System;
using AppKit;
using CoreAnimation;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using ReactiveUI;
using System.ComponentModel;
using System.Reactive.Linq;
using Microsoft.AppCenter.Analytics;
using System.Reactive;
using System.Reactive.Disposables;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register("CreatePlaylistPopup")]
    public class CreatePlaylistPopup : BasePopupView
    {
        public CreatePlaylistPopup() : base(nameof(CreatePlaylistPopup))
        {
        }

        #region Declare Controls

        /// <summary>
        /// Built in InitializeOutlets inside viewBtnCreatePlaylistContainer. OkCommand is hooked to
        /// mouse-downs on that container.
        /// </summary>
        RoundedButton _btnCreatePlaylist;

        #region Outlet

        #region NSLayoutConstraints

        [Outlet]
        NSLayoutConstraint genreLabelConstraintForDefaultPlaylist { get; set; }

        [Outlet]
        NSLayoutConstraint genresLabelConstraintForPrivatePlaylist { get; set; }

        #endregion

        [Outlet]
        NSImageView imgClose { get; set; }

        [Outlet]
        NSTextField lblBtnPrivate { get; set; }

        [Outlet]
        NSTextField lblBtnPublic { get; set; }

        [Outlet]
        NSTextField lblGenresPlaylist { get; set; }

        [Outlet]
        NSTextField lblNamePlaylist { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSTextField lblValidation { get; set; }

        [Outlet]
        NSTableView tblView { get; set; }

        [Outlet]
        NSTextField txtFldNamePlaylist { get; set; }

        [Outlet]
        NSView viewBtnCreatePlaylistContainer { get; set; }

        [Outlet]
        ViewWithCommand viewBtnPrivate { get; set; }

        [Outlet]
        ViewWithCommand viewBtnPublic { get; set; }

        [Outlet]
        NSView viewContainerTable { get; set; }

        [Outlet]
        NSView viewContainerTxtFldNamePlyalist { get; set; }

        [Outlet]
        ViewWithCommand viewContent { get; set; }

        [Outlet]
        NSView viewPopupInnercontent { get; set; }

        [Outlet]
        NSView viewToggleButtonsContainer { get; set; }

        [Outlet]
        ViewWithCommand viewTouchAreaImageClose { get; set; }

        #endregion
        #endregion

        #region Overrides

        protected override ViewWithCommand ViewContent => viewContent;

        public bool IsPublicModeDisabled { get; set; }

        protected override void InitializeBindings()
        {
            var vm = (PlaylistPopupViewModel)ViewModel;

            // Attached before the outlets are set up, so that later changes of IsPublic repaint
            // the toggle buttons.
            vm.PropertyChanged += Vm_PropertyChanged;

            InitializeOutlets();

            #region Toggle Buttons(public/private)

            // Each mouse-down is mapped to Unit so it can feed a command that takes no parameter.
            // DisposeWith ties the subscription's life to the view's Disposables.
            viewBtnPublic.Events().MouseDown.Select(_ => Unit.Default)
                .InvokeCommand(vm.ToggleToPublicCommand)
                .DisposeWith(Disposables);

            viewBtnPrivate.Events().MouseDown.Select(_ => Unit.Default)
                .InvokeCommand(vm.ToggleToPrivateCommand)
                .DisposeWith(Disposables);

            viewBtnCreatePlaylistContainer.Events().MouseDown.Select(_ => Unit.Default)
                .InvokeCommand(vm.OkCommand)
                .DisposeWith(Disposables);

            #endregion

            #region close button

            viewTouchAreaImageClose.Events().MouseDown.Select(_ => Unit.Default)
               .InvokeCommand(vm.CancelCommand)
               .DisposeWith(Disposables);
            #endregion

            #region "TextField - Name Playlist"

            // If text field change clean validation error
            txtFldNamePlaylist.Events().Changed.Subscribe((args) =>
            {
                lblValidation.StringValue = string.Empty;

                // This reads vm.Name, so it relies on the binding from InitializeOutlets keeping
                // the view model in step with the field. For example, with a limit of 30 and a
                // pasted 35-character name, the field is cut to the first 30 characters and the
                // view model is set to that same text.
                if (vm.Name.Length > vm.NameLenghtLimit)
                {
                    txtFldNamePlaylist.StringValue = vm.Name.Substring(0, vm.NameLenghtLimit);
                    vm.Name = txtFldNamePlaylist.StringValue;
				}
            }).DisposeWith(Disposables);

            // Focus Changed TextView - Name playlist
            txtFldNamePlaylist.Events().FocusChanged.Where(_ => viewContainerTxtFldNamePlyalist.Layer.BorderWidth == 0).Select(_ => Unit.Default).Subscribe((args) =>
            {
                var layerColorBlue = new CALayer
                {
                    BackgroundColor = NSColor.FromHex(PlayerColors.NkTxtFldFocusedColor).CGColor,
                    Frame = new CoreGraphics.CGRect(0, 0, (int)viewContainerTxtFldNamePlyalist.Bounds.Size.Width, (int)viewContainerTxtFldNamePlyalist.Bounds.Size.Height)
                };

                viewContainerTxtFldNamePlyalist.Layer = layerColorBlue;
                viewContainerTxtFldNamePlyalist.Layer.MasksToBounds = true;


            }).DisposeWith(Disposables);
            #endregion
        }


        protected override void InitializeCustomViews()
        {
            // Making the root view layer-backed gives its subviews layers, which
            // SetActiveToggleButton and the focus handler write to through view.Layer.
            View.WantsLayer = true;
            tblView.BackgroundColor = NSColor.Clear;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives the outlets their texts and the create button its place, shows the mode the view
        /// model starts in, and ties the name field to the view model's name both ways, so the
        /// field's handlers read the typed name from the view model.
        /// </summary>
        private void InitializeOutlets()
        {
            var vm = (PlaylistPopupViewModel)ViewModel;

            lblTitle.StringValue = AppResource.CreatePlaylist;
            lblNamePlaylist.StringValue = AppResource.NameYourPlaylist;
            lblGenresPlaylist.StringValue = AppResource.GenresInPlaylist;
            lblBtnPublic.StringValue = AppResource.Playlist_Public;
            lblBtnPrivate.StringValue = AppResource.Playlist_Private;
            lblValidation.StringValue = string.Empty;
            // The button's text comes from the view model, unlike the labels above, which use
            // fixed resource strings.
            _btnCreatePlaylist = new RoundedButton(viewBtnCreatePlaylistContainer) { StringValue = vm.CreatePlaylistLabelText };

            var set = this.CreateBindingSet<CreatePlaylistPopup, PlaylistPopupViewModel>();
            set.Bind(txtFldNamePlaylist).To(v => v.Name);
            set.Bind(lblValidation).To(v => v.ValidationMessage);
            set.Apply();

            // The starting mode is painted here because Vm_PropertyChanged only reacts to later
            // changes of IsPublic.
            if (vm.IsPublic)
                SetActivePublic();
            else
                SetActivePrivate();
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsPublic matters here; changes to any other property are ignored.
            if (Equals(e.PropertyName, nameof(PlaylistPopupViewModel.IsPublic)))
            {
                if (((PlaylistPopupViewModel)ViewModel).IsPublic)
                    SetActivePublic();
                else
                    SetActivePrivate();
            }
        }

        private void SetActivePublic()
        {
            SetActiveToggleButton(viewBtnPublic, lblBtnPublic);
            SetInactiveToggleButton(viewBtnPrivate, lblBtnPrivate);
        }

        private void SetActivePrivate()
        {
            SetActiveToggleButton(viewBtnPrivate, lblBtnPrivate);
            SetInactiveToggleButton(viewBtnPublic, lblBtnPublic);
        }

        /// <summary>
        /// An active toggle is a white background with black text, and SetInactiveToggleButton
        /// applies the inverse. SetActivePublic and SetActivePrivate always pair one call of each,
        /// so the two buttons never look alike.
        /// </summary>
        private void SetActiveToggleButton(NSView view, NSTextField label)
        {
            view.Layer.BackgroundColor = NSColor.FromHex(PlayerColors.WhiteColor).CGColor;
            label.TextColor = NSColor.Black;
        }

        private void SetInactiveToggleButton(NSView view, NSTextField label)
        {
            view.Layer.BackgroundColor = NSColor.FromHex(PlayerColors.BlackColor).CGColor;
            label.TextColor = NSColor.White;
        }

        #endregion
    }
}
