using System;
using System.ComponentModel;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.MenuBase;
using Wellevia.ClientApp.Mac.Views.Helper;
using Wellevia.ClientApp.ViewModels.ViewModel.My_Profile;
using Wellevia.Shared.Auth.Model;
using Wellevia.ClientApp.Mac.Views.Dialogs;
using Wellevia.ClientApp.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding;
using Wellevia.ClientApp.Core.Interface.Settings;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("ProfileHeader")]
    public partial class ProfileHeader : CustomViewBase<ProfileHeader>, INotifyPropertyChanged
    {
        #region Field

        string _imageUrl;
        string _title;
        string _name;
        string _instruments;
        string _profileDescription;
        bool _isEditMode;

        string _nameValidation;


        #endregion

        #region Constructor
        /// <summary>
        /// Only the frame and parameterless constructors wire bindings; instances created from a
        /// nib or coder, or wrapped from a native handle, skip InitializeBindings.
        /// </summary>
        public ProfileHeader (CGRect frameRect) : base(frameRect)
        {
            InitializeBindings ();
        }

        public ProfileHeader () : base()
        {
            InitializeBindings ();
        }

        public ProfileHeader (NSCoder coder) : base(coder)
        {
        }

        protected internal ProfileHeader (IntPtr handle) : base(handle)
        {
        }

        protected ProfileHeader (NSObjectFlag t) : base(t)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// These properties are write-only so bindings can push values in; SetProperty stores them
        /// and can raise PropertyChanged for the view's own listeners.
        /// </summary>
        public string ImageUrl {
            set{ SetProperty (ref _imageUrl, value); }
        }

        public string Title {
            set{ SetProperty (ref _title, value); }
        }

        public string Name {
            set{ SetProperty (ref _name, value); }
        }

        public string NameValidation {
            set{ SetProperty (ref _nameValidation, value); }
        }

        public string Instruments {
            set{ SetProperty (ref _instruments, value); }
        }

        public string ProfileDescription {
            set{ SetProperty (ref _profileDescription, value); }
        }

        /// <summary>
        /// Button captions go straight to the labels and are not stored, so they cannot be read
        /// back.
        /// </summary>
        public string SaveStringValue {
            set { lblSave.StringValue = value; }
        }


        public string CancelStringValue {
            set { lblCancel.StringValue = value; }
        }

        public ICommand ChangeImageCommand {
            set { viewCommandChangeProfileImage.Command = value; }
        }

        public ICommand SaveCommand {
            set { viewCommandSave.Command = value; }
        }

        public ICommand CancelCommand {
            set { viewCommandCancel.Command = value; }
        }

        public bool IsEditMode {
            set { SetProperty (ref _isEditMode, value);}
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public override void ViewDidMoveToSuperview ()
        {
            base.ViewDidMoveToSuperview ();

            // The layer must exist before its background is set, so WantsLayer comes first; this
            // reruns on every move between superviews.
            this.WantsLayer = true;
            this.Layer.BackgroundColor = Colors.ApplicationColor.CGColor;
        }

        #region EditTextFields

        /// <summary>
        /// An empty name turns edit mode off and shows the validation text, so a blank name cannot
        /// be saved; any text clears the message.
        /// </summary>
        void LblEditName_Changed (object sender, EventArgs e)
        {
            var textField = sender as WelleviaTextField;

            // Events from anything other than a WelleviaTextField are ignored.
            if (textField == null) {
                return;
            } 

            if (textField.StringValue.Length == 0) {
                IsEditMode = false;
                NameValidation = AppLanguage.TextEditValidationProfilName;
            } else {
                NameValidation = null;
                IsEditMode = true;
            }
        }

        /// <summary>
        /// Edit mode follows the description being non-empty; it can switch edit mode off even
        /// while a valid name is being edited.
        /// </summary>
        void LblEditDescription_Changed (object sender, EventArgs e)
        {
            IsEditMode = lblEditDescription.StringValue.Length > 0;
        }

        #endregion
    }
}
