/*
 * Profile header that shows image, title, name, instruments and description, and lets the name and
 * description be edited with save and cancel commands. Each bindable property stores its value
 * through SetProperty, which raises PropertyChanged. The header handles its own event in
 * UpdateView, copying the value into the matching outlet. Edits in the two text fields flow back
 * through the same properties, raise NameChanged or ProfileDescriptionChanged, and recompute
 * IsEditMode, which enables the save view. Only the frame and parameterless constructors hook up
 * these handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("ProfileHeader")]
    public partial class ProfileHeader : CustomViewBase<ProfileHeader>, INotifyPropertyChanged
    {
        #region Field

        /// <summary>
        /// These backing fields are written only through SetProperty, so a change of value is what
        /// redraws the outlets.
        /// </summary>
        string _imageUrl;
        string _title;
        string _name;
        string _instruments;
        string _profileDescription;
        /// <summary>
        /// Mirrors whether the save view is enabled.
        /// </summary>
        bool _isEditMode;

        /// <summary>
        /// Null or empty hides the validation label; any other text is shown in it.
        /// </summary>
        string _nameValidation;


        #endregion

        #region Constructor
        public ProfileHeader (CGRect frameRect) : base(frameRect)
        {
            // Wires the change handlers. The lblEditName and lblEditDescription outlets must
            // already be connected when this runs.
            InitializeBindings ();
        }

        public ProfileHeader () : base()
        {
            InitializeBindings ();
        }

        /// <summary>
        /// This constructor and the next two skip InitializeBindings, so property sets made on such
        /// instances do not reach the outlets.
        /// </summary>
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
        /// Write-only properties like this one serve as binding targets. A value goes to the screen
        /// only via PropertyChanged and UpdateView.
        /// </summary>
        public string ImageUrl {
            set{ SetProperty (ref _imageUrl, value); }
        }

        public string Title {
            set{ SetProperty (ref _title, value); }
        }

        public string Name {
            get => _name;
            set{ SetProperty (ref _name, value); }
        }

        /// <summary>
        /// Raised when the name is edited, so a two-way binding reads it back.
        /// </summary>
        public event EventHandler NameChanged;

        public string NameValidation {
            set{ SetProperty (ref _nameValidation, value); }
        }

        public string Instruments {
            set{ SetProperty (ref _instruments, value); }
        }

        public string ProfileDescription {
            get => _profileDescription;
            set{ SetProperty (ref _profileDescription, value); }
        }

        /// <summary>
        /// Raised when the description is edited.
        /// </summary>
        public event EventHandler ProfileDescriptionChanged;

        /// <summary>
        /// Writes straight into the outlet without raising PropertyChanged.
        /// </summary>
        public string SaveStringValue {
            set { lblSave.StringValue = value; }
        }


        public string CancelStringValue {
            set { lblCancel.StringValue = value; }
        }

        /// <summary>
        /// The three command setters hand the command directly to the clickable views.
        /// </summary>
        public ICommand ChangeImageCommand {
            set { viewCommandChangeProfileImage.Command = value; }
        }

        public ICommand SaveCommand {
            set { viewCommandSave.Command = value; }
        }

        public ICommand CancelCommand {
            set { viewCommandCancel.Command = value; }
        }

        /// <summary>
        /// Setting the same value again raises nothing, so the save view's state changes only on a
        /// real change.
        /// </summary>
        public bool IsEditMode {
            set { SetProperty (ref _isEditMode, value);}
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the stored one.
        /// </summary>
        void SetProperty<T> (ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The static Equals compares strings by value, and two nulls count as equal. Setting
            // Name to its current text therefore raises nothing and leaves the outlets untouched.
            if (Equals (field, value)) {
                return;
            }
            field = value;
            // The name comes from CallerMemberName, so it equals the calling property's name,
            // which is what the UpdateView switch matches on.
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        /// <summary>
        /// Shows each property in its outlet as it changes and follows edits of the name and
        /// description fields.
        /// </summary>
        void InitializeBindings ()
        {
            // The header listens to its own event, so every raised property name is routed to
            // UpdateView.
            PropertyChanged += (sender, e) => UpdateView (e.PropertyName);
            lblEditName.Changed += LblEditName_Changed;
            lblEditDescription.Changed += LblEditDescription_Changed;
        }

        /// <summary>
        /// While in edit mode (a valid edit) the save button is enabled.
        /// </summary>
        void UpdateView (string propertyName)
        {
            // A property name with no case here changes no outlet.
            switch (propertyName) {
            case nameof (ImageUrl):
                img.ImagePath = _imageUrl;
                break;
            case nameof (Title):
                // Null becomes an empty string because the outlets' StringValue is given a string
                // in every case.
                lblTitle.StringValue = _title ?? string.Empty;
                break;
            case nameof (Name):
                lblName.StringValue = _name ?? string.Empty;
                // The edit field is refreshed too, so a name set from outside also shows up in it.
                lblEditName.StringValue = _name ?? string.Empty;
                break;
            case nameof (NameValidation):
                lblValidationName.StringValue = _nameValidation ?? string.Empty;
                lblValidationName.Hidden = string.IsNullOrEmpty (_nameValidation);
                break;
            case nameof (Instruments):
                lblInstruments.StringValue = _instruments ?? string.Empty;
                break;
            case nameof (ProfileDescription):
                lblProfileDescription.StringValue = _profileDescription ?? string.Empty;
                lblEditDescription.StringValue = _profileDescription ?? string.Empty;
                break;
            case nameof (IsEditMode):
                // Example: after the name field is emptied, IsEditMode becomes false and the save
                // view is disabled until a non-empty name is typed.
                viewCommandSave.Enabled = _isEditMode;
                break;
            }
        }

        #endregion

        public override void ViewDidMoveToSuperview ()
        {
            base.ViewDidMoveToSuperview ();

            // Setting WantsLayer first gives the view a backing layer, so Layer is non-null on the
            // next line. This runs on every move to a superview.
            this.WantsLayer = true;
            this.Layer.BackgroundColor = Wellevia.ClientApp.Mac.Helpers.Colors.Background.CGColor;
        }

        #region EditTextFields

        void LblEditName_Changed (object sender, EventArgs e)
        {
            var textField = sender as WelleviaTextField;

            // Events from anything other than a WelleviaTextField are ignored.
            if (textField == null) {
                return;
            } 

            // Set through the property, so the header shows the text it is given.
            Name = textField.StringValue;
            // Listeners are notified before validation and edit mode are updated for this edit.
            NameChanged?.Invoke (this, EventArgs.Empty);

            // An empty name disables saving and shows the required-name message. Any non-empty
            // name clears the message and enables saving, whatever the description holds.
            if (textField.StringValue.Length == 0) {
                IsEditMode = false;
                NameValidation = AppResource.NameIsRequired;
            } else {
                NameValidation = null;
                IsEditMode = true;
            }
        }

        /// <summary>
        /// Edit mode follows the description being non-empty, and needs a name; it can switch edit
        /// mode off even while a valid name is being edited.
        /// </summary>
        void LblEditDescription_Changed (object sender, EventArgs e)
        {
            // Unlike the name handler, this reads the outlet directly instead of the event's
            // sender.
            ProfileDescription = lblEditDescription.StringValue;
            ProfileDescriptionChanged?.Invoke (this, EventArgs.Empty);
            // Example: with description "abc" and Name empty, IsEditMode becomes false. Whichever
            // field was edited last decides whether saving is enabled.
            IsEditMode = lblEditDescription.StringValue.Length > 0 && !string.IsNullOrEmpty (Name);
        }

        #endregion
    }
}
