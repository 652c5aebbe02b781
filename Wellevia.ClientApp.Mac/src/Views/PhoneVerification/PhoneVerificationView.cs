/*
 * Drives the phone verification screen. It wires the view model's cancel, send and country-code
 * commands to tappable views, styles the fields, and binds the phone code and number fields
 * straight to the view model. The validation message, the two description lines and the send flag
 * are bound to properties of the view itself. Each setter stores the value in a backing field and
 * then rebuilds the affected controls from those fields. The cast in InitializeCustomViews
 * requires the view model to be a PhoneVerificationViewModel, and the binding set is typed to the
 * same class.
 */
using System.Linq;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Microsoft.AppCenter.Crashes;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.PhoneVerification
{
    [Register("PhoneVerificationView")]
    public partial class PhoneVerificationView : BaseViewController
    {
        #region Private Fields

        /// <summary>
        /// Backing fields for the bound properties; the Refresh methods read these fields, so each
        /// setter stores its value before calling them.
        /// </summary>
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

        #region Constructors

        public PhoneVerificationView() : base(nameof(PhoneVerificationView))
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Setting either description line rebuilds the whole description label from both stored
        /// lines.
        /// </summary>
        public string DescriptionTextFirstLine
        {
            get => _descriptionTextFirstLine;
            set
            {
                _descriptionTextFirstLine = value;
                RefreshDescriptionText();
            }
        }

        public string DescriptionTextSecondLine
        {
            get => _descriptionTextSecondLine;
            set
            {
                _descriptionTextSecondLine = value;
                RefreshDescriptionText();
            }
        }

        /// <summary>
        /// A new message updates the icon and label visibility, then the label text, then the
        /// description, in that order.
        /// </summary>
        public string PhoneValidationMessage
        {
            get => _phoneValidationMessage;
            set
            {
                _phoneValidationMessage = value;
                RefreshUIState();
                RefreshValidationMessageText();
                RefreshDescriptionText();
            }
        }

        /// <summary>
        /// Refreshes only when the value changes. A first bound value of false equals the field's
        /// default, so it leaves the send controls as InitializeCustomViews styled them.
        /// </summary>
        public bool CanSend
        {
            get => _canSend;
            set
            {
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
            // By the time the view has appeared it sits in a window, so the focus is set here
            // without the null check used during load.
            View.Window.MakeFirstResponder(txtFldPhoneInputNumber);
        }

        protected override void InitializeCustomViews()
        {
            // These casts throw InvalidCastException if the view model is not a
            // PhoneVerificationViewModel.
            viewCommandNavigationCancel.Command = ((PhoneVerificationViewModel)ViewModel).CancelCommand;
            lblNavigationCancel.StringValue = AppResource.Cancel;

            viewCommandSend.Command = ((PhoneVerificationViewModel)ViewModel).SendCommand;

            viewCommandPhoneCode.Command = ((PhoneVerificationViewModel)ViewModel).ShowCountryCodeListCommand;

            var borderColor = Colors.LightSlateGrey;

            txtFldPhoneCode.DrawsBackground = false;
            txtFldTitle.TextColor = Colors.DarkBlue;
            txtFldFlag.TextColor = Colors.DarkBlue;
            // The send label starts on the accent colour; RefreshUIState switches it to
            // DisabledColor whenever sending is not allowed.
            txtFldSend.DrawsBackground = true;
            txtFldSend.BackgroundColor = Colors.AccentColor;

            // Both input fields share the same light slate grey border.
            txtFldPhoneInputNumber.SetBorderColor(borderColor);
            txtFldPhoneCode.SetBorderColor(borderColor);

            lblNavigationTitle.TextColor = Colors.DarkBlue;

            // The view is not in a window yet while it loads; ViewDidAppear sets the focus then.
            View.Window?.MakeFirstResponder(txtFldPhoneInputNumber);
        }

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            var set = this.CreateBindingSet<PhoneVerificationView, PhoneVerificationViewModel>();

            // Bound to the view's own properties rather than to controls, so their setters'
            // refresh logic runs on every change from the view model.
            set.Bind(this)
               .For(v => v.PhoneValidationMessage)
               .To(vm => vm.PhoneValidationMessage);

            set.Bind(this)
               .For(v => v.DescriptionTextFirstLine)
               .To(vm => vm.FirstDescriptionText);

            set.Bind(this)
               .For(v => v.DescriptionTextSecondLine)
               .To(vm => vm.SecondDescriptionText);

            set.Bind(this)
               .For(v => v.CanSend)
               .To(vm => vm.CanSend);

            set.Bind(txtFldPhoneCode)
               .For(v => v.StringValue)
               .To(vm => vm.PhoneCountryCode);

            set.Bind(txtFldPhoneInputNumber)
               .For(v => v.StringValue)
               .To(vm => vm.Phone);

            // The titles, the Send button's label, the country's flag and the footer.
            set.Bind(lblNavigationTitle).For(v => v.StringValue).To(vm => vm.HeaderTitleText);
            set.Bind(txtFldTitle).For(v => v.StringValue).To(vm => vm.TitleText);
            set.Bind(txtFldSend).For(v => v.StringValue).To(vm => vm.SendButtonText);
            set.Bind(txtFldFlag).For(v => v.StringValue).To(vm => vm.Moji);
            set.Bind(txtFldDisclaimer).For(v => v.StringValue).To(vm => vm.FooterText);

            // Apply activates all bindings declared above; until then none of the setters has run.
            set.Apply();

            // Runs after the bindings, giving the validation button an icon from the app's images
            // and no title.
            this.SetupValidationImage();
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// The validation label and its icon show only while there is a message; send is enabled
        /// while the number can be sent.
        /// </summary>
        void RefreshUIState()
        {
            // For example, a message such as 'Invalid number' shows the label and its icon, while
            // null or an empty string hides both.
            var hasMessage = !string.IsNullOrEmpty(_phoneValidationMessage);
            txtFldValidation.Hidden = !hasMessage;
            btnImageValidation.Hidden = !hasMessage;
            viewCommandSend.Enabled = _canSend;
            // The colour mirrors the enabled state: accent while sending is allowed, DisabledColor
            // otherwise.
            txtFldSend.BackgroundColor = _canSend ? Colors.AccentColor : Colors.DisabledColor;
        }

        void RefreshValidationMessageText()
        {
            // A null message is shown as an empty label.
            txtFldValidation.StringValue = _phoneValidationMessage ?? string.Empty;
        }

        void RefreshDescriptionText()
        {
            // Empty or null lines are dropped before joining. Lines 'A' and null give 'A', lines
            // 'A' and 'B' give 'A', a newline, then 'B', and two empty lines give an empty label.
            txtFldDescription.StringValue = string.Join("\n", new[] { _descriptionTextFirstLine, _descriptionTextSecondLine }.Where(line => !string.IsNullOrEmpty(line)));
        }

        void SetupValidationImage()
        {
            // A momentary push-in button with an image and an empty title shows only the info
            // icon.
            btnImageValidation.SetButtonType(NSButtonType.MomentaryPushIn);
            btnImageValidation.Image = NSImage.ImageNamed("ic_info_normal");
            btnImageValidation.Title = string.Empty;
        }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed only if it was connected, so unconnected ones are skipped.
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
