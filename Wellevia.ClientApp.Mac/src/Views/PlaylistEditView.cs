/*
 * Builds a playlist editor from a PlaylistEditViewModel and routes every user action to that view
 * model's commands. InitializeCustomViews creates the two rounded buttons and wires them to delete
 * and change-icon commands. InitializeBindings then binds the text fields, cover and delete label,
 * trims over-long input and shows or hides the title message. It also sets up the table, and it
 * needs the delete button to exist already. ViewDidAppear starts loading the playlist's items, and
 * the toolbar's Done runs SaveCommand.
 */
using Foundation;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.MacOSUtils;
using Wellevia.ClientApp.Core.ViewModels;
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
        public PlaylistEditView() : base("PlaylistEditView")
        {
        }

        /// <summary>
        /// Limits are counted as string Length, in UTF-16 code units; each text change cuts
        /// anything past them.
        /// </summary>
        const int TitleCharLimit = 64;
        const int DescriptionCharLimit = 150;

        /// <summary>
        /// Both are created in InitializeCustomViews and stay null until then.
        /// </summary>
        private RoundedButton _buttonDeletePlaylist;
        private RoundedButton _buttonChangeIcon;

        #region Subviews

        /// <summary>
        /// The toolbar shows a Done button on this screen but no context menu button.
        /// </summary>
        protected override bool IsToolbarContextMenuVisible => false;
                
        protected override bool IsToolbarBtnDoneVisible => true;

        #endregion        

        /// <summary>
        /// Title, description and cover are bound to the view model; title and description keep to
        /// their length limits. Title validation is handled by hand: the label shows while the
        /// title is empty and hides once it is filled.
        /// </summary>
        protected override void InitializeBindings()
        {
            // A PlaylistEditViewModel is expected; the event subscription and table source below
            // use vm without a null check.
            var vm = ViewModel as PlaylistEditViewModel;

            var set = this.CreateBindingSet<PlaylistEditView, PlaylistEditViewModel>();
            // Title and Description bind two-way, so typing updates the view model; cover and
            // delete label flow one way, from the view model.
            set.Bind(txtFld1).For(v => v.StringValue).To(model => model.Title).TwoWay();
            set.Bind(txtFld2).For(v => v.StringValue).To(model => model.Description).TwoWay();
            set.Bind(imgCover).For(nameof(MvxCachedImageView.ImagePath)).To(model => model.Cover);
            set.Bind(_buttonDeletePlaylist).For(v => v.StringValue).To(model => model.DeletePlaylistText);
            set.Apply();
            // The change-icon label is a fixed resource string rather than a binding.
            _buttonChangeIcon.StringValue = AppResource.ChangeIcon;

            // Starting hidden means a freshly opened screen shows no message even with an empty
            // title; the message appears only after a Title change notification.
            lblTitleValidation.Hidden = true;
            vm.PropertyChanged += delegate (object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(vm.Title):
                        // Whitespace counts as empty, so a title of three spaces shows the
                        // message.
                        if (!string.IsNullOrWhiteSpace(vm.Title))
                        {
                            lblTitleValidation.Hidden = true;
                        }
                        else
                        {
                            lblTitleValidation.StringValue = AppResource.TitleIsRequired;
                            lblTitleValidation.Hidden = false;
                        }
                        break;
                    default:
                        break;
                }
            };

            // Reassigning StringValue inside the handler does the trimming: pasting 70 characters
            // into the title leaves the first 64.
            txtFld1.Changed += (sender, e) =>
            {
                if (txtFld1.StringValue.Length > TitleCharLimit)
                {
                    txtFld1.StringValue = txtFld1.StringValue.Substring(0, TitleCharLimit);
                }
            };
            // The same trimming for the description: 200 characters typed or pasted become the
            // first 150.
            txtFld2.Changed += (sender, e) =>
            {
                if (txtFld2.StringValue.Length > DescriptionCharLimit)
                {
                    txtFld2.StringValue = txtFld2.StringValue.Substring(0, DescriptionCharLimit);
                }
            };

            // The table's rows come from this source, built over the same view model as the rest
            // of the screen.
            tblView.Source = new EditPlaylistTableSource(vm, tblView);

            tblView.GridColor = Colors.Background;
            // Vertical grid lines drawn in the background colour blend into the table's
            // background.
            tblView.GridStyleMask = NSTableViewGridStyle.SolidVerticalLine;

            tblView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.Regular;
            tblView.FocusRingType = NSFocusRingType.None;

            tblView.BackgroundColor = Colors.Background;
        }

        /// <summary>
        /// Init all custom views that are part of design/layout, independent of data
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // The buttons are created here; their titles are set by the bindings in
            // InitializeBindings, so those bindings depend on this having run first.
            var vm = ViewModel as PlaylistEditViewModel;

            // The window title is read once, when the view is built, so renaming the playlist in
            // the field does not change it here.
            Title = vm.Title;

            #region Insert buttons

            _buttonDeletePlaylist = new RoundedButton();
            // The choice between the two commands is made on each click, so it follows whatever is
            // selected at that moment.
            _buttonDeletePlaylist.Command = new MvxCommand(() => {
                // With items picked by their check boxes, the button removes them.
                (vm.HasSelectedItems ? vm.DeleteItemsCommand : vm.DeletePlaylistCommand).Execute();
            });

            viewBtnContainer1.AddSubview(_buttonDeletePlaylist);
            viewBtnContainer1.ConstraintEdgesTo(_buttonDeletePlaylist);

            _buttonChangeIcon = new RoundedButton();

            // The command is looked up when the button is clicked, not when it is created.
            _buttonChangeIcon.Command = new MvxCommand(() => {
                vm.ChangeIconCommand.Execute();
            });

            viewBtnContainer2.AddSubview(_buttonChangeIcon);
            viewBtnContainer2.ConstraintEdgesTo(_buttonChangeIcon);

            #endregion
        }

        /// <summary>
        /// The playlist's items load once the screen shows, as on the playlist's page.
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // The task is discarded, so the view does not wait for the load; if the view model is
            // not a PlaylistEditViewModel, nothing runs.
            _ = (ViewModel as PlaylistEditViewModel)?.FilterBySearchTerm(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// The toolbar's Done saves the playlist's details.
        /// </summary>
        protected override void DoneHandler(object sender, System.EventArgs e)
        {
            (ViewModel as PlaylistEditViewModel)?.SaveCommand.Execute();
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

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second call finds only nulls and does
        /// nothing.
        /// </summary>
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
