/*
 * Password-style onboarding input loaded from a nib: a secured text field with a hint label and a
 * validation label. It exposes the field to MvvmCross binding through StringValue and
 * StringValueChanged. It turns field activity into events: gaining focus raises
 * PasswordFieldFocus, and releasing Enter or keypad Enter raises Enter. AwakeFromNib wires these
 * handlers, so they only exist once the outlets are loaded. A hosting controller calls
 * OnControllerViewWillAppear and OnControllerViewWillDisappear to attach and detach a command for
 * the Enter key.
 */
using System;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register(nameof(OnBoardingSecuredInputView))]
    public class OnBoardingSecuredInputView : CustomViewBase<OnBoardingSecuredInputView>, INotifyPropertyChanged
    {
        bool hideDefaultMessage;

        bool isInvalid;

        /// <summary>
        /// Alias for the validation label's top constraint; ValidationLabelTopMargin writes through
        /// it.
        /// </summary>
        NSLayoutConstraint ValidationLabelTopConstraint => validationTopMarginConstraint;

        [Outlet]
        NSTextField defaultMessageLabel
        {
            get;
            set;
        }

        [Outlet]
        OnboardTextField editField
        {
            get;
            set;
        }

        [Outlet]
        NSLayoutConstraint editFieldTopMarginConstraint
        {
            get;
            set;
        }

        [Outlet]
        OnboardSecuredTextField securedTextField
        {
            get;
            set;
        }
         
        [Outlet]
        NSTextField validationLabel
        {
            get;
            set;
        }

        [Outlet]
        NSLayoutConstraint validationLabelHorizontalMarginConstraint
        {
            get;
            set;
        }

        [Outlet]
        NSLayoutConstraint validationTopMarginConstraint
        {
            get;
            set;
        }

        [Outlet]
        NSLayoutConstraint validationTopMarginToSecuredField
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public OnBoardingSecuredInputView(CGRect frameRect) : base(frameRect)
        {
        }

        public OnBoardingSecuredInputView()
        {
        }

        public OnBoardingSecuredInputView(NSCoder coder) : base(coder)
        {
        }

        protected internal OnBoardingSecuredInputView(IntPtr handle) : base(handle)
        {
        }

        protected OnBoardingSecuredInputView(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// Used as a binding target. The text goes to the secured field, and StringValueChanged
        /// then runs so listeners see the new value; typing in the field raises it too.
        /// </summary>
        public string StringValue
        {
            get => securedTextField.StringValue;
            set
            {
                securedTextField.StringValue = value;
                StringValueChanged();
            }
        }

        public OnboardSecuredTextField EditField => securedTextField;

        /// <summary>
        /// An empty delegate is subscribed from the start, so the event can be invoked without a
        /// null check when nobody listens.
        /// </summary>
        public event Action StringValueChanged = delegate { };

        /// <summary>
        /// Raised when the password field takes the focus.
        /// </summary>
        public event EventHandler PasswordFieldFocus;

        /// <summary>
        /// Raised when Enter is released in the password field.
        /// </summary>
        public event EventHandler Enter;

        public string PlaceholderText
        {
            get => securedTextField.PlaceholderString;
            set => securedTextField.PlaceholderString = value;
        }

        /// <summary>
        /// Shows the field's underline in the validation-error colour while set.
        /// </summary>
        public bool IsInvalid
        {
            get => isInvalid;
            set
            {
                isInvalid = value;
                // Clearing the flag always returns the field to Released, whatever state it showed
                // before becoming invalid.
                securedTextField.State = value ? OnboardTextFieldState.ValidationError : OnboardTextFieldState.Released;
            }
        }

        public NSTextField ValidationLabel => this.validationLabel;

        public NSTextField DefaultMessageLabel => this.defaultMessageLabel;

        /// <summary>
        /// Write-only; the flag is stored and copied straight onto the label's Hidden.
        /// </summary>
        public bool HideDefaultMessage
        {
            set
            {
                hideDefaultMessage = value;
                DefaultMessageLabel.Hidden = hideDefaultMessage;
            }
        }

        public string ValidationErrorMessage
        {
            get => ValidationLabel.StringValue;
            // Null is stored as an empty string, so the label never receives null.
            set => ValidationLabel.StringValue = value ?? string.Empty;
        }

        /// <summary>
        /// Write-only; changes the constant of the validation label's top constraint, which moves
        /// the label relative to the field.
        /// </summary>
        public nfloat ValidationLabelTopMargin
        {
            set => ValidationLabelTopConstraint.Constant = value;
        }

        public nfloat ValidationLabelHorizontalMargin
        {
            set => validationLabelHorizontalMarginConstraint.Constant = value;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Edit notifications from the field go to StringValueChanged, the same event the
            // StringValue setter raises.
            securedTextField.Changed += (sender, e) => StringValueChanged();
            securedTextField.EditingBegan += (sender, e) => PasswordFieldFocus?.Invoke(this, EventArgs.Empty);
            // KeyUpEvent is assigned rather than added, so it replaces any earlier handler; only
            // the two Enter key codes raise Enter, and other keys are ignored.
            securedTextField.KeyUpEvent = (sender, e) =>
            {
                if (e.KeyCode == SecuredTextFieldWithKeyEvents.KeyCodeEnter || e.KeyCode == SecuredTextFieldWithKeyEvents.KeyCodeNumPadEnter)
                    Enter?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// While the screen is shown, Enter in the field runs the screen's command.
        /// </summary>
        public void OnControllerViewWillAppear(IMvxCommand enterCommand)
        {
            // The field attaches the command to its Enter key; OnControllerViewWillDisappear
            // removes these handlers again, so the two calls belong in pairs.
            EditField.EnterKeyPressed(enterCommand);
        }

        public void OnControllerViewWillDisappear()
        {
            // Removes the Enter handlers that EnterKeyPressed added, so the command stops running
            // once the screen goes away.
            EditField.UnsubscribeEnterKeyHandlers();
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
