/*
 * Runs the email sign-up screen. ViewDidLoad fills designer placeholders with a navigation bar, a
 * content view and a next button, then binds them to EmailSignUpViewModel in one binding set, into
 * which the content view adds its own bindings before Apply. The content view's checkbox event
 * turns the next button on or off. On appear the content view receives the view model's
 * NextCommand, and on disappear it is notified before the base class runs.
 */
using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("EmailSignUpView")]
    public partial class EmailSignUpView : BaseOnboardingView
    {
        /// <summary>
        /// Built in InitializeViews; InitializeBindings binds _nextBtn, so it has to run after
        /// InitializeViews.
        /// </summary>
        private EmailSignUpContentView _contentView;
        private RoundedButton _nextBtn;
        private OnboardingNavigationView _navigationView;

        public EmailSignUpView() : base()
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            InitializeViews();
            InitializeBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Relies on ViewDidLoad having created _contentView. The hard cast throws
            // InvalidCastException if ViewModel is not an EmailSignUpViewModel.
            _contentView.OnControllerViewWillAppear(((EmailSignUpViewModel)ViewModel).NextCommand);
        }

        public override void ViewWillDisappear()
        {
            // The content view is notified first, while the controller has not yet run its base
            // teardown.
            _contentView.OnControllerViewWillDisappear();
            base.ViewWillDisappear();
        }

        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<EmailSignUpView, EmailSignUpViewModel>();

            bindingSet.Bind(_nextBtn)
                     .For(x => x.StringValue)
                     .To(x => x.NextButtonText);

            bindingSet.Bind(_nextBtn)
                      .For(v => v.Command)
                      .To(vm => vm.NextCommand);

            bindingSet.Bind(_navigationView)
                      .For(v => v.BackCommand)
                      .To(vm => vm.BackCommand);

            // The content view adds its bindings to this same set, so this call has to come before
            // Apply for them to take effect.
            _contentView.Bind(bindingSet);

            bindingSet.Apply();
        }

        private void InitializeViews()
        {
            _navigationView = new OnboardingNavigationView();
            navigationBarPlaceholder.AddSubviewFillXY(_navigationView);

            _contentView = new EmailSignUpContentView();
            contentView.AddSubviewFillXY(_contentView);

            // The consent checkbox is the only thing that enables the next button; it starts
            // disabled.
            _contentView.OnCheckBoxClicked += OnCheckBoxClicked;

            // Created disabled; only a checkbox click reporting true can enable it.
            _nextBtn = new RoundedButton
            {
                Enabled = false,
            };
            actionBtn.AddSubviewFillXY(_nextBtn);


            // Making the next button the window default lets Return request the magic link, but
            // only after consent has enabled it.
            this.Window.SetDefaultButtonCell(_nextBtn.Handle);
        }

        private void OnCheckBoxClicked(object sender, bool selected)
        {
            // Mirrors the checkbox state each time, so unchecking disables the button again.
            _nextBtn.Enabled = selected;
        }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand actionBtn { get; set; }

        [Outlet]
        AppKit.NSView contentView { get; set; }

        [Outlet]
        AppKit.NSView navigationBarPlaceholder { get; set; }

        [Outlet]
        AppKit.NSTextField titleLabel { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second call finds every outlet null
        /// and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (actionBtn != null) {
                actionBtn.Dispose ();
                actionBtn = null;
            }

            if (contentView != null) {
                contentView.Dispose ();
                contentView = null;
            }

            if (navigationBarPlaceholder != null) {
                navigationBarPlaceholder.Dispose ();
                navigationBarPlaceholder = null;
            }

            if (titleLabel != null) {
                titleLabel.Dispose ();
                titleLabel = null;
            }
        }
    }
}
