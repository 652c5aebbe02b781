/*
 * Wraps a nib-loaded text field with a label above it and a validation label, and exposes the
 * field's text, placeholder, error state and layout margins as properties. AwakeFromNib swaps in
 * vertically centering cells, styles the validation label, sets its first margins and forwards the
 * field's Changed event as StringValueChanged. The HideDefaultMessage setter and both margin
 * setters remove the stored constraint before building a new one and storing it back in the outlet
 * field. The owning screen calls OnControllerViewWillAppear and OnControllerViewWillDisappear to
 * add and then drop the field's Enter key handling.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using System.ComponentModel;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("OnBoardingInputView")]
    public class OnBoardingInputView : CustomViewBase<OnBoardingInputView>, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing value for IsInvalid; the setter also changes the field's visual state.
        /// </summary>
        private bool _hasError;

        private bool _isDefaultMessageHidden;

        #region UiOutlets

        [Outlet]
        AppKit.NSTextField defaultMessageLabel { get; set; }

        [Outlet]
        OnboardTextField editField { get; set; }

        [Outlet]
        NSLayoutConstraint editFieldTopMarginConstraint { get; set; }

        [Outlet]
        AppKit.NSTextField validationLabel { get; set; }

        [Outlet]
        NSLayoutConstraint validationLabelHorizontalMarginConstraint { get; set; }

        [Outlet]
        NSLayoutConstraint validationTopMarginConstraint { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The field's text; StringValueChanged reports typing, so a two-way binding reads it back.
        /// </summary>
        public string StringValue
        {
            get => EditField.StringValue;
            set => EditField.StringValue = value;
        }

        public event EventHandler StringValueChanged;

        public string PlaceholderText
        {
            get => EditField.PlaceholderString;
            set => EditField.PlaceholderString = value;
        }

        /// <summary>
        /// Shows the field's underline in the validation-error colour while set.
        /// </summary>
        public bool IsInvalid
        {
            get => _hasError;
            set
            {
                _hasError = value;
                // False always sets the Released state, not whatever state the field had before
                // the error.
                EditField.State = value ? OnboardTextFieldState.ValidationError : OnboardTextFieldState.Released;
            }
        }

        public OnboardTextField EditField => editField;

        public NSTextField ValidationLabel => validationLabel;

        private NSLayoutConstraint ValidationLabelTopConstraint => validationTopMarginConstraint;

        public NSTextField DefaultMessageLabel => defaultMessageLabel; 

        #endregion

        #region Constructors

        public OnBoardingInputView(CGRect frameRect) : base(frameRect) { }

        public OnBoardingInputView() : base() { }

        // Called when created directly from a XIB file
        public OnBoardingInputView(NSCoder coder) : base(coder) { }

        // Called when created from unmanaged code
        protected internal OnBoardingInputView(IntPtr handle) : base(handle) { }

        protected OnBoardingInputView(NSObjectFlag t) : base(t) { }

        #endregion

        #region Methods
        /// <summary>
        /// Write-only; true hides the label and places the field ZeroConstant from the top, while
        /// false leaves BaseConstant of room for the label.
        /// </summary>
        public bool HideDefaultMessage
        {
            set
            {
                // The old top constraint is removed from this view before the new one is built and
                // stored.
                if (editFieldTopMarginConstraint != null)
                    RemoveConstraint(editFieldTopMarginConstraint);

                DefaultMessageLabel.Hidden = value;
                editFieldTopMarginConstraint = editField.AlignToSuperViewTop(this, value 
                                                        ? CommonConstants.ZeroConstant 
                                                        : CommonConstants.BaseConstant);
            }
        }

        public string ValidationErrorMessage
        {
            get => ValidationLabel.StringValue;
            set
            {
                // Skips the assignment when the text is unchanged; a null value is stored as empty
                // text, because null never equals the label's current string.
                if (ValidationLabel.StringValue == value)
                    return;

                ValidationLabel.StringValue = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Ends editing of the field, so its text reaches the two-way binding.
        /// </summary>
        public void StopEditing()
        {
            Window?.MakeFirstResponder(null);
            // Raised after editing has ended, so listeners read the final text of the field.
            StringValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public nfloat ValidationLabelTopMargin
        {
            set
            {
                if (ValidationLabelTopConstraint != null)
                    RemoveConstraint(ValidationLabelTopConstraint);

                // Rebuilt from the field's bottom to the validation label's top with the given
                // gap; AwakeFromNib first sets it to BaseConstant.
                validationTopMarginConstraint = editField.BottomAlignWithTopTo(ValidationLabel, value);
            }
        }

        public nfloat ValidationLabelHorizontalMargin
        {
            set
            {
                if (validationLabelHorizontalMarginConstraint != null)
                    RemoveConstraint(validationLabelHorizontalMarginConstraint);

                // Same replace-then-store steps as the top margin, for the validation label's
                // horizontal position.
                validationLabelHorizontalMarginConstraint = ValidationLabel.AlignTrailingToSuperViewLeading(this, value);
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Only the default message label and the edit field get new cells; the validation
            // label keeps its nib cell.
            defaultMessageLabel.Cell = new VerticalCenteringTextFieldCell();
            validationLabel.Alignment = NSTextAlignment.Right;
            editField.Cell = new VerticalCenteringTextFieldCell();
            // The margins are set through their properties, so the nib's constraints are removed
            // and code-built ones are stored in their place.
            ValidationLabelHorizontalMargin = CommonConstants.ZeroConstant;
            ValidationLabelTopMargin = CommonConstants.BaseConstant;
            validationLabel.StringValue = string.Empty;
            validationLabel.TextColor = Colors.OnBoarding.ValidationColor;
            // The sender passed on is this view, not the edit field.
            editField.Changed += (sender, e) => StringValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// While the screen is shown, Enter in the field runs the screen's command.
        /// </summary>
        public void OnControllerViewWillAppear(IMvxCommand enterCommand)
        {
            EditField.EnterKeyPressed(enterCommand);
        }

        public void OnControllerViewWillDisappear()
        {
            // Drops the Enter handling added in OnControllerViewWillAppear.
            EditField.UnsubscribeEnterKeyHandlers();
        }

        /// <summary>
        /// Nulls the outlets and the stored constraints.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            defaultMessageLabel = null;
            editField = null;
            editFieldTopMarginConstraint = null;
            validationLabel = null;
            validationLabelHorizontalMarginConstraint = null;
            validationTopMarginConstraint = null;
        } 
        #endregion
    }
}
