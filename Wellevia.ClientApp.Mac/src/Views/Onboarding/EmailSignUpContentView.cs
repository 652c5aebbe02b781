/*
 * Hosts the email sign-up form: four text inputs, a consent check box and a step indicator, all
 * built in code inside placeholder views from the nib. AwakeFromNib runs SetupUi, which creates
 * the inputs and the check box, so Bind relies on AwakeFromNib having run first, since those
 * fields are null until then. Bind ties the inputs, check box, terms field and CurrentStep to the
 * view model. Each step change runs Toggle, which wraps the matching indicator and inputs subviews
 * in a StepView the first time and shows only the active one. The controller forwards its appear
 * and disappear events so the inputs can add and drop their Enter key handling.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Helpers;
using MvvmCross.Binding.BindingContext;
using System.Linq;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, so the nib can create
    /// it by that name.
    /// </summary>
    [Register("EmailSignUpContentView")]
    public class EmailSignUpContentView : CustomViewBase<EmailSignUpContentView>
    {

        private OnBoardingInputView _nameInputView;

        private OnBoardingInputView _emailInputView;

        private OnBoardingSecuredInputView _passwordInputView;

        private OnBoardingSecuredInputView _repeatePasswordInputView;

        /// <summary>
        /// Filled lazily by Toggle, one entry per step visited; a Count of zero tells the
        /// CurrentStep setter that no step has been shown yet.
        /// </summary>
        private Dictionary<EmailSignUpStep, StepView> _steps = new Dictionary<EmailSignUpStep, StepView>();

        /// <summary>
        /// Holds the enum's default value until the binding first sets CurrentStep.
        /// </summary>
        private EmailSignUpStep _currentStep;

        #region UiOutlets

        /// <summary>
        /// Created in SetupUi rather than loaded from the nib, so it is null before AwakeFromNib.
        /// </summary>
        public OnboardingCheckBox CheckBox { get; private set; }

        [Outlet]
        AppKit.NSView checkBoxPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView confirmPasswordInputPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView emailInputPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView inputsContainer { get; set; }

        [Outlet]
        AppKit.NSView nameInputPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView passwordInputPlaceholder { get; set; }

        [Outlet]
        AppKit.NSStackView stepIndicatorContainer { get; set; }

        [Outlet]
        AppKit.NSView stepInputsContainer { get; set; }

        [Outlet]
        CustomAreaClickableTextField termsAndConditionsField { get; set; }

        #endregion

        #region Constructors

        public EmailSignUpContentView(CGRect frameRect) : base(frameRect) { }

        public EmailSignUpContentView() : base() { }

        // Called when created directly from a XIB file
        public EmailSignUpContentView(NSCoder coder) : base(coder) { }

        // Called when created from unmanaged code
        protected internal EmailSignUpContentView(IntPtr handle) : base(handle) { }

        protected EmailSignUpContentView(NSObjectFlag t) : base(t) { }

        #endregion

        /// <summary>
        /// Write-only so the binding can push the view model's step in; the view never reports the
        /// step back.
        /// </summary>
        /// <summary>
        /// Raised with the consent check box's new state on every click.
        /// </summary>
        public event EventHandler<bool> OnCheckBoxClicked;

        public EmailSignUpStep CurrentStep
        {
            get => _currentStep;
            set
            {
                // Toggle runs when the value changes, or while no StepView has been built yet, so
                // an initial step equal to the field's default still builds and shows its StepView.
                if (_currentStep != value || _steps.Count == 0)
                {
                    _currentStep = value;
                    Toggle();
                }
            }
        }

        #region Methods

        /// <summary>
        /// Passes the screen's Enter command to every input; the null-conditional calls skip inputs
        /// that SetupUi has not created yet.
        /// </summary>
        public void OnControllerViewWillAppear(IMvxCommand enterCommand)
        {
            _nameInputView?.OnControllerViewWillAppear(enterCommand);
            _emailInputView?.OnControllerViewWillAppear(enterCommand);
            _passwordInputView?.OnControllerViewWillAppear(enterCommand);
            _repeatePasswordInputView?.OnControllerViewWillAppear(enterCommand);
        }

        /// <summary>
        /// Removes the Enter handling that OnControllerViewWillAppear added to each input.
        /// </summary>
        public void OnControllerViewWillDisappear()
        {
            _nameInputView?.OnControllerViewWillDisappear();
            _emailInputView?.OnControllerViewWillDisappear();
            _passwordInputView?.OnControllerViewWillDisappear();
            _repeatePasswordInputView?.OnControllerViewWillDisappear();
        }

        /// <summary>
        /// Adds this view's bindings to the controller's set; the targets are the inputs and check
        /// box made in SetupUi, so they must exist by this call.
        /// </summary>
        public void Bind(MvxFluentBindingDescriptionSet<EmailSignUpView, EmailSignUpViewModel> set)
        {
            set.Bind(_emailInputView)
                .For(nameof(OnBoardingInputView.StringValue))
                .To(vm => vm.Email);

            set.Bind(termsAndConditionsField)
                .For(nameof(CustomAreaClickableTextField.Source))
                .To(vm => vm.TermsSource);

            // The whitespace converter is applied to the name and both password bindings, but not
            // to the email binding.
            set.Bind(_nameInputView)
                 .For(nameof(OnBoardingInputView.StringValue))
                 .To(viewModel => viewModel.Name)
                 .WithConversion<WhiteSpaceToEmptyStringConverter>();

            set.Bind(_passwordInputView)
                .For(view => view.StringValue)
                .To(viewModel => viewModel.Password)
                .WithConversion<WhiteSpaceToEmptyStringConverter>();

            set.Bind(_repeatePasswordInputView)
                .For(view => view.StringValue)
                .To(viewModel => viewModel.ConfirmPassword)
                .WithConversion<WhiteSpaceToEmptyStringConverter>();

            set.Bind(CheckBox)
                .For(nameof(OnboardingCheckBox.IsSelected))
                .To(viewModel => viewModel.TermsAndConditions);

            // Binding this view itself routes the view model's step into the CurrentStep setter,
            // and from there into Toggle.
            set.Bind(this)
                .For(nameof(CurrentStep))
                .To(viewModel => viewModel.CurrentStep);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetupUi();
        }

        /// <summary>
        /// Pairs one step's indicator box with its inputs container, so both are hidden or shown
        /// together.
        /// </summary>
        private class StepView
        {
            private readonly NSBox _indicator;
            private readonly NSView _container;
            private bool _isActive;

            public StepView(NSBox indicator, NSView container)
            {
                _indicator = indicator;
                _container = container;
            }

            public bool IsActive
            {
                set
                {
                    // A new StepView starts with _isActive false, so setting it inactive does
                    // nothing and its views keep their nib visibility until they are first made
                    // active.
                    if (_isActive != value)
                    {
                        _isActive = value;
                        _indicator.Hidden = !value;
                        _container.Hidden = !value;
                    }
                }
            }
        }
        #endregion

        #region Placeholders

        /// <summary>
        /// Drops the references to the inputs created in SetupUi.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            _nameInputView = null;
            _emailInputView = null;
            _passwordInputView = null;
            _repeatePasswordInputView = null;
        }

        /// <summary>
        /// Puts each input into its nib placeholder with empty text and a localized label, then
        /// adds the check box.
        /// </summary>
        private void SetupUi()
        {
            _nameInputView = BasicSetupInputView(string.Empty, AppResource.Onboarding_FullName, nameInputPlaceholder);
            _emailInputView = BasicSetupInputView(string.Empty, AppResource.Onboarding_EmailAddress, emailInputPlaceholder);
            _passwordInputView = BasicSetupSecuredInputView(string.Empty, AppResource.Onboarding_Password, passwordInputPlaceholder);
            _repeatePasswordInputView = BasicSetupSecuredInputView(string.Empty, AppResource.Onboarding_ConfirmPassword, confirmPasswordInputPlaceholder);

            // Both password fields hide the label above the field, which also moves the field to
            // the top of its view.
            _passwordInputView.HideDefaultMessage = _repeatePasswordInputView.HideDefaultMessage = true;

            CheckBox = new OnboardingCheckBox();
            checkBoxPlaceholder.AddSubviewFillXY(CheckBox);
            // Raises the check box's state change again as this view's OnCheckBoxClicked, with
            // this view as the sender.
            CheckBox.OnStateChange = (sender, selected) => OnCheckBoxClicked?.Invoke(this, selected);
        }

        /// <summary>
        /// A null value becomes empty text; placeHolder sets the label above the field, not the
        /// field's own placeholder string.
        /// </summary>
        private OnBoardingInputView BasicSetupInputView(
            string value,
            string placeHolder,
            NSView placehoder)
        {
            var inputView = new OnBoardingInputView();
            inputView.EditField.StringValue = value ?? string.Empty;
            inputView.EditField.BackgroundColor = NSColor.Clear;
            inputView.DefaultMessageLabel.StringValue = placeHolder;
            placehoder.AddSubviewFillXY(inputView);
            return inputView;
        }

        /// <summary>
        /// Same steps as BasicSetupInputView, but creates the secured input type.
        /// </summary>
        private OnBoardingSecuredInputView BasicSetupSecuredInputView(
            string value,
            string placeHolder,
            NSView placehoder)
        {
            var inputView = new OnBoardingSecuredInputView();
            inputView.EditField.StringValue = value ?? string.Empty;
            inputView.EditField.BackgroundColor = NSColor.Clear;
            inputView.DefaultMessageLabel.StringValue = placeHolder;
            placehoder.AddSubviewFillXY(inputView);
            return inputView;
        }

        /// <summary>
        /// Shows the current step and hides the others, wrapping the current step's views on its
        /// first visit.
        /// </summary>
        void Toggle()
        {
            if (!_steps.ContainsKey(_currentStep))
            {
                // The step's numeric value is its index into both containers' subviews, e.g. step
                // 1 takes the second indicator and the second inputs view; a value past the end
                // makes ElementAt throw.
                var indicator = stepIndicatorContainer.Subviews.ElementAt((int)_currentStep);
                var inputs = stepInputsContainer.Subviews.ElementAt((int) _currentStep);
                // The indicator box is taken two levels down, as the first subview of the first
                // subview; the cast throws if the nib puts a different view there.
                _steps[_currentStep] = new StepView((NSBox) indicator.Subviews[0].Subviews[0], inputs);
            }

            // Only steps already wrapped are updated, so steps never visited keep their nib
            // visibility.
            foreach (var pair in _steps)
                pair.Value.IsActive = pair.Key == _currentStep;
        }

        #endregion
    }
}
