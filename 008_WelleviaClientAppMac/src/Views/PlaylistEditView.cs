using Foundation;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Music.Playlist;
using Wellevia.ClientApp.Core.Tranlsations;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Mac.Reactive.Handlers;
using Wellevia.ClientApp.Mac.Reactive.Handlers.Validation;
using Wellevia.ClientApp.Mac.Stylesheets;
using Wellevia.ClientApp.Mac.Validation.Rules;
using Wellevia.ClientApp.Mac.ValueConverters;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library.Tables;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library.TableSource;
using Wellevia.MacOSUtils;
using Wellevia.ClientApp.Core.ViewModels.Playlist;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Editor for a playlist's title, description and cover, with a delete action. The table source
    /// receives both button containers so that it can place the buttons.
    /// </summary>
    [Register(nameof(PlaylistEditView))]
    public class PlaylistEditView : BaseViewController
    {
        const int TitleCharLimit = 64;
        const int DescriptionCharLimit = 150;

        private RoundedButton _buttonDeletePlaylist;
        private RoundedButton _buttonChangeIcon;

        #region Subviews

        protected override bool IsToolbarContextMenuVisible => false;
                
        protected override bool IsToolbarBtnDoneVisible => true;

        #endregion        

        /// <summary>
        /// Button titles are bound through MvvmCross. Title validation is handled by hand: showing
        /// the message requires both ShouldShowTitleValidationMessage and a message. The label
        /// hides when the title becomes valid or showing is turned off, and reappears only when the
        /// title is invalid.
        /// </summary>
        protected override void InitializeBindings()
        {
            var vm = ViewModel as PlaylistEditViewModel;

            var set = this.CreateBindingSet();
            set.Bind(this._buttonChangeIcon).For("Title").To((PlaylistEditViewModel model) => model.ChangeCoverLabel);
            set.Bind(this._buttonDeletePlaylist).For("Title").To((PlaylistEditViewModel model) => model.DeletePlaylistText);
            set.Apply();
            
            vm.PropertyChanged += delegate (object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(vm.TitleSpecificValidationMessage):
                        if (vm.ShouldShowTitleValidationMessage)
                            lblTitleValidation.StringValue = vm.TitleSpecificValidationMessage;

                        break;
                    case nameof(vm.IsTitleValid):
                        if (vm.IsTitleValid)
                        {
                            lblTitleValidation.Hidden = true;
                            // Only the valid case resets the field's layer actions to the regular
                            // colours; the invalid branch leaves them unchanged.
                            txtFld1.LayerActions = PlaylistStyle.PlaylistEditTextFiedRegularColorsActions;
                        }
                        else
                        {
                            lblTitleValidation.Hidden = false;
                        }
                        break;
                    case nameof(vm.ShouldShowTitleValidationMessage):
                        if (vm.ShouldShowTitleValidationMessage)
                            lblTitleValidation.StringValue = vm.TitleSpecificValidationMessage;
                        else
                            lblTitleValidation.Hidden = true;
                        break;
                    default:
                        break;
                }
            };

            this.imgCover.InsertActionsFor = (CALayer layer) => layer.Actions = PlaylistStyle.PlaylistEditPlaylistIconActions;

            // These hold each field's previous text. The clear commands fire only when a field had
            // non-empty text before this edit and the view model's definition requirements are not
            // met. The first edit from empty therefore never clears anything.
            string txtFld1LastValue = string.Empty;
            string txtFld2LastValue = string.Empty;
            txtFld1.Changed += (sender, e) =>
            {
                if (txtFld1LastValue != string.Empty && vm.HasMetDefinitionRequirements == false)
                {
                    vm.ClearPlaylistTitleCommand.Execute();
                }
                txtFld1LastValue = txtFld1.StringValue;
            };
            txtFld2.Changed += (sender, e) =>
            {
                if (txtFld2LastValue != string.Empty && vm.HasMetDefinitionRequirements == false)
                {
                    vm.ClearPlaylistDescriptionCommand.Execute();
                }
                txtFld2LastValue = txtFld2.StringValue;
            };

            tblView.Source = new EditPlaylistTableSource(
                tblView,
                this.viewBtnContainer1,
                this.viewBtnContainer2,
                vm.AsObservableChangeSet(),
                vm.PlaylistService,
                vm.Strings);

            tblView.GridColor = WelleviaColors.MainBackgroundColor;
            tblView.GridStyleMask = NSTableViewGridStyle.SolidVerticalLine;

            tblView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.Regular;
            tblView.FocusRingType = NSFocusRingType.None;

            tblView.BackgroundColor = WelleviaColors.MainBackgroundColor;
        }

        /// <summary>
        /// Init all custom views that are part of design/layout, independent of data
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // The buttons are created here; their titles are set by the bindings in
            // InitializeBindings, so those bindings depend on this having run first.
            var vm = ViewModel as PlaylistEditViewModel;

            Title = MusicUtils.GetLocalizedPlaylistTypeForEditMode(vm.EditMode);

            #region Insert buttons

            _buttonDeletePlaylist = new RoundedButton();
            _buttonDeletePlaylist.Default();

            _buttonDeletePlaylist.Clicked += delegate {
                vm.DeletePlaylistCommand.Execute();
            };

            viewBtnContainer1.AddSubview(_buttonDeletePlaylist);
            viewBtnContainer1.ConstraintEdgesTo(_buttonDeletePlaylist);

            _buttonChangeIcon = new RoundedButton();

            _buttonChangeIcon.Clicked += delegate {
                vm.ChangeCoverCommand.Execute();
            };

            viewBtnContainer2.AddSubview(_buttonChangeIcon);
            viewBtnContainer2.ConstraintEdgesTo(_buttonChangeIcon);

            #endregion
        }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView imgBackground { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.MvxCachedImageView imgCover { get; set; }

        [Outlet]
        AppKit.NSTextField lblTitleValidation { get; set; }

        [Outlet]
        AppKit.NSTableView tblView { get; set; }

        [Outlet]
        AppKit.NSTextField txtFld1 { get; set; }

        [Outlet]
        AppKit.NSTextField txtFld2 { get; set; }

        [Outlet]
        AppKit.NSView viewBtnContainer1 { get; set; }

        [Outlet]
        AppKit.NSView viewBtnContainer2 { get; set; }

        [Outlet]
        AppKit.NSView viewImgBackgroundForeground { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewRightContainer { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (imgBackground != null)
            {
                imgBackground.Dispose();
                imgBackground = null;
            }

            if (imgCover != null)
            {
                imgCover.Dispose();
                imgCover = null;
            }

            if (lblTitleValidation != null)
            {
                lblTitleValidation.Dispose();
                lblTitleValidation = null;
            }

            if (tblView != null)
            {
                tblView.Dispose();
                tblView = null;
            }

            if (txtFld1 != null)
            {
                txtFld1.Dispose();
                txtFld1 = null;
            }

            if (txtFld2 != null)
            {
                txtFld2.Dispose();
                txtFld2 = null;
            }

            if (viewBtnContainer1 != null)
            {
                viewBtnContainer1.Dispose();
                viewBtnContainer1 = null;
            }

            if (viewBtnContainer2 != null)
            {
                viewBtnContainer2.Dispose();
                viewBtnContainer2 = null;
            }

            if (viewImgBackgroundForeground != null)
            {
                viewImgBackgroundForeground.Dispose();
                viewImgBackgroundForeground = null;
            }

            if (viewRightContainer != null)
            {
                viewRightContainer.Dispose();
                viewRightContainer = null;
            }
        }
    }
}
