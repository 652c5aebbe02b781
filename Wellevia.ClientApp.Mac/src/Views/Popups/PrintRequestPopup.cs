/*
 * Shows a popup for sending a print request, with a note, a terms-and-conditions checkbox, a send
 * button and a close button. InitializeBindings builds the send button and checkbox in code. It
 * then binds the outlets to PrintRequestPopupViewModel, giving each one an accessibility
 * identifier made from the view model's Title. The note and the checkbox also write straight back
 * to the view model through handlers. The note handler is attached in ViewWillAppear and detached
 * in ViewWillDisappear, so it runs only while the popup is on screen.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class PrintRequestPopup : BasePopupView
    {
        public PrintRequestPopup() : base(nameof(PrintRequestPopup))
        {
        }

		private OnboardingCheckBox _checkBox;

		private RoundedButton _sendRequestBtn;

		/// <summary>
		/// Null when the DataContext is not a PrintRequestPopupViewModel, and then
		/// InitializeBindings throws at ViewModel.OkCommand.
		/// </summary>
		public PrintRequestPopupViewModel ViewModel => DataContext as PrintRequestPopupViewModel;

		protected override Views.CustomControls.ViewWithCommand ViewContent => contentView;

		#region Public methods

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			// Paired with the removal in ViewWillDisappear, so typing updates the view model only
			// while the popup is showing.
			noteTextView.TextDidChange += NoteTextView_TextDidChange;
		}

		public override void ViewWillDisappear()
		{
			base.ViewWillDisappear();
			noteTextView.TextDidChange -= NoteTextView_TextDidChange;
		}
        #endregion

        #region Protected methods

        protected override void InitializeBindings()
		{
			base.InitializeBindings();

			// The text and command are assigned once rather than bound, so OkCommand is read only
			// at this point.
			sendRequestBtn.AddSubview(_sendRequestBtn = new RoundedButton { StringValue = AppResource.Print_SendRequest, Command = ViewModel.OkCommand });

			// The checkbox starts from the view model's current TermsAndConditions; after that,
			// only the checkbox's own callback moves the value.
			_checkBox = new OnboardingCheckBox { IsSelected = ViewModel.TermsAndConditions, AccessibilityIdentifier = "accept_print_terms_and_conditions" };
			_checkBox.OnStateChange = UpdateTermsAndConditionsState;
			checkboxContainer.AddSubview(_checkBox);
			
			var bindingSet = this.CreateBindingSet<PrintRequestPopup, PrintRequestPopupViewModel>();

			bindingSet.Bind(closeBtn).To(viewModel => viewModel.CancelCommand);
			// Each accessibility binding passes Title through A11yIdentifierConverter with a
			// per-control constant as the parameter, so the identifier is refreshed when Title
			// changes.
			bindingSet.Bind(closeBtn.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(),AccessibilityIdentifiers.PrintRequestCloseBtn);
			bindingSet.Bind(contentView.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PrintRequestContentContainer);
			bindingSet.Bind(editionTitle).For(control => control.StringValue).To(viewModel => viewModel.EditionTitle);
			bindingSet.Bind(editionTitle.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PrintRequestEditionTitle);
			bindingSet.Bind(noteTextView).For(control => control.String).To(viewModel => viewModel.Note);
			bindingSet.Bind(noteLabel.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PrintRequestNoteLabel);
			bindingSet.Bind(noteTextView.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PrintRequestNoteTextView);
			bindingSet.Bind(sendRequestBtn.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PrintRequestSendBtn);
			bindingSet.Bind(policiesLabel).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.Title).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PrintRequestPoliciesLabel);
			bindingSet.Bind(this).For(v => v.Title).To(viewModel => viewModel.Title);

			bindingSet.Apply();
		}

		protected override void InitializeCustomViews()
		{
			closeIcon.Image = NSImage.ImageNamed(ButtonIcons.Cross);

			var policiesText = new NSAttributedString(AppResource.AcceptTermsAndPlicy,
				new NSStringAttributes { Font = NSFont.SystemFontOfSize(18),
					ForegroundColor = Colors.DarkBlue });

            var stringRange = new NSStringAttributes { ForegroundColor = Colors.WelleviaRed };
			var attributedString = new NSMutableAttributedString();
			attributedString.Append(policiesText);
			// LastIndexOf of the string's own last character is always the final index, so only
			// the last character turns red; for a 13-character text the range is (12, 1). An empty
			// resource string would make Last() throw.
			attributedString.AddAttributes(stringRange.Dictionary, new NSRange(AppResource.AcceptTermsAndPlicy.LastIndexOf(AppResource.AcceptTermsAndPlicy.Last()), 1));
		    // Clicking the label opens the privacy policy address, and its clickable part stays
		    // dark blue rather than taking a link colour.
		    policiesLabel.Link = Core.Utils.Constants.TermsAndConditionsUrls.PrivacyPolicyUrl;
			policiesLabel.ClickableTextAttributes = new NSStringAttributes { ForegroundColor = Colors.DarkBlue };
			policiesLabel.AttributedStringValue = attributedString;

			noteLabel.TextColor = Colors.WelleviaRed;
		}

		#endregion

		#region Private methods

		private void NoteTextView_TextDidChange(object sender, EventArgs e)
		{
			// Copies the whole text on every change, so Note always holds the full current
			// contents.
			ViewModel.Note = noteTextView.String;
		}

		/// <summary>
		/// Called by the checkbox with its new state each time it is toggled.
		/// </summary>
		private void UpdateTermsAndConditionsState(object sender, bool selected)
		{
			ViewModel.TermsAndConditions = selected;
		}

		#endregion
	}
}
