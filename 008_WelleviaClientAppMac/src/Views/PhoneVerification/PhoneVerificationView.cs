using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Common.Constants;
using Wellevia.ClientApp.Mac.Common.Executive;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Mac.Common.Mappers;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Common.Messages;
using Wellevia.ClientApp.Core.Common.Enumerations.PhoneVerification;
using Microsoft.AppCenter.Crashes;
using Wellevia.ClientApp.Core.Common.Enumerations.PhoneNumber;

namespace Wellevia.ClientApp.Mac.Views.PhoneVerification
{
    [Register("PhoneVerificationView")]
    public partial class PhoneVerificationView : BaseViewController
    {
        #region Private Fields

        string _phoneValidationMessage;
        string _descriptionTextFirstLine;
        string _descriptionTextSecondLine;
        bool _canSend;

        #endregion

        #region Outlets

        [Outlet]
        NSBox boxBtnSend { get; set; }

        [Outlet]
        NSButton btnImageValidation { get; set; }

        [Outlet]
        NSTextField lblNavigationCancel { get; set; }

        [Outlet]
        NSTextField lblNavigationTitle { get; set; }

        [Outlet]
        NSTextField txtFldDescription { get; set; }

        [Outlet]
        WelleviaTextField txtFldDisclaimer { get; set; }

        [Outlet]
        WelleviaTextField txtFldFlag { get; set; }

        [Outlet]
        WelleviaTextField txtFldPhoneCode { get; set; }

        [Outlet]
        TextFieldExtendedEvents txtFldPhoneInputNumber { get; set; }

        [Outlet]
        WelleviaTextField txtFldSend { get; set; }

        [Outlet]
        WelleviaTextField txtFldTitle { get; set; }

        [Outlet]
        WelleviaTextField txtFldValidation { get; set; }

        [Outlet]
        ViewWithCommand viewCommandNavigationCancel { get; set; }

        [Outlet]
        ViewWithCommand viewCommandPhoneCode { get; set; }

        [Outlet]
        ViewWithCommand viewCommandSend { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Bound one way from the view model; there is no getter, so the view only pushes each new
        /// line into the description text.
        /// </summary>
        public string DescriptionTextFirstLine
        {
            set
            {
                _descriptionTextFirstLine = value;
                RefreshDescriptionText();
            }
        }

        public string DescriptionTextSecondLine
        {
            set
            {
                _descriptionTextSecondLine = value;
                RefreshDescriptionText();
            }
        }

        /// <summary>
        /// The validation message drives three refreshes, so every part of the screen that depends
        /// on it is redrawn whenever it changes.
        /// </summary>
        public string PhoneValidationMessage
        {
            set
            {
                _phoneValidationMessage = value;
                // UI state is refreshed before the message and description text are redrawn.
                RefreshUIState();
                RefreshValidationMessageText();
                RefreshDescriptionText();
            }
        }

        public bool CanSend
        {
            set
            {
                // The refresh only runs when the value actually changes, so a binding that repeats
                // the same value does no extra layout work.
                if (_canSend != value)
                {
                    _canSend = value;
                    RefreshUIState();
                }
            }
        }

        #endregion

        #region Overridden Methods

        public override void ViewDidAppear()
        {
            // Focus is set again here because the window may not have existed or been shown when
            // the custom views were set up.
            View.Window.MakeFirstResponder(txtFldPhoneInputNumber);
        }

        protected override void InitializeCustomViews()
        {
            viewCommandNavigationCancel.Message = Messages.PhoneVerification.ClosePhoneVerificationMessage;

            // The send button gets a new message instance, while cancel and phone code reuse
            // shared messages from Messages.PhoneVerification.
            viewCommandSend.Message = new PhoneVerificationButtonPressMessage();

            viewCommandPhoneCode.Message = Messages.PhoneVerification.PhoneCodeViewMessage;

            var borderColor = UiColorConstants.BorderDarkBackground;

            txtFldPhoneCode.DrawsBackground = false;
            txtFldTitle.Color = UiColorConstants.WhiteBackgroundTextColor;
            txtFldFlag.Color = UiColorConstants.WhiteBackgroundTextColor;
            txtFldSend.DrawsBackground = true;
            txtFldSend.BackgroundColor = UiColorConstants.FirstColorLayoutBlock;

            txtFldPhoneInputNumber.BorderColor = borderColor;
            txtFldPhoneCode.BorderColor = borderColor;

            lblNavigationTitle.TextColor = UiColorConstants.WhiteBackgroundTextColor;

            View.Window.MakeFirstResponder(txtFldPhoneInputNumber);
        }

        protected override void InitializeBindings()
        {
            // Base bindings are set up first; the bindings below then feed the setters above.
            base.InitializeBindings();

            var set = this.CreateBindingSet<PhoneVerificationView, PhoneVerificationViewModel>();

            set.Bind(this)
               .For(v => v.PhoneValidationMessage)
               .To(vm => vm.PhoneValidationsMessage);

            set.Bind(this)
               .For(v => v.DescriptionTextFirstLine)
               .To(vm => vm.DescriptionTextFirstLine);

            set.Bind(this)
               .For(v => v.DescriptionTextSecondLine)
               .To(vm => vm.DescriptionTextSecondLine);

            set.Bind(this)
               .For(v => v.CanSend)
               .To(vm => vm.CanSend);

            set.Bind(txtFldPhoneCode)
               .For(v => v.StringValue)
               .To(vm => vm.PhoneCode);

            // The key-down and paste commands are bound on the view itself, so each key stroke and
            // paste goes to the view model before the number mask is applied.
            set.Bind()
               .For(v => v.BindDownKeyCommand())
               .To(vm => vm.KeyDownCommand);

            set.Bind()
               .For(v => v.BindPasteKeyCommand())
               .To(vm => vm.KeyPasteCommand);

            // Bound by the name "PhoneNumberMask", so the view model's number passes through the
            // field's mask, not straight into its string value.
            set.Bind(txtFldPhoneInputNumber)
               .For("PhoneNumberMask")
               .To(vm => vm.PhoneInputNumber);

            set.Apply();

            // This runs after Apply, so the validation button gets its icon only once all bindings
            // are in place.
            this.SetupValidationImage();
        }

        #endregion

        #region Private and Protected Methods

        void SetupValidationImage()
        {
            btnImageValidation.SetButtonType(NSButtonType.MomentaryPushIn);
            btnImageValidation.Image = NSImage.ImageNamed("ic_info_normal");
            // The title is cleared so that only the info icon shows on the button.
            btnImageValidation.Title = string.Empty;
        }

        /// <summary>
        /// Each outlet is checked for null first, because an outlet the designer never connected is
        /// null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (boxBtnSend != null)
                boxBtnSend.Dispose();
            if (btnImageValidation != null)
                btnImageValidation.Dispose();
            if (lblNavigationCancel != null)
                lblNavigationCancel.Dispose();
            if (lblNavigationTitle != null)
                lblNavigationTitle.Dispose();
            if (txtFldDescription != null)
                txtFldDescription.Dispose();
            if (txtFldDisclaimer != null)
                txtFldDisclaimer.Dispose();
            if (txtFldFlag != null)
                txtFldFlag.Dispose();
            if (txtFldPhoneCode != null)
                txtFldPhoneCode.Dispose();
            if (txtFldPhoneInputNumber != null)
                txtFldPhoneInputNumber.Dispose();
            if (txtFldSend != null)
                txtFldSend.Dispose();
            if (txtFldTitle != null)
                txtFldTitle.Dispose();
            if (txtFldValidation != null)
                txtFldValidation.Dispose();
            if (viewCommandNavigationCancel != null)
                viewCommandNavigationCancel.Dispose();
            if (viewCommandPhoneCode != null)
                viewCommandPhoneCode.Dispose();
            if (viewCommandSend != null)
                viewCommandSend.Dispose();
        }

        #endregion
    }
}
