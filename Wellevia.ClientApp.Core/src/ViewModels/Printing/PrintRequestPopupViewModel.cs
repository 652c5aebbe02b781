/*
 * Backs a print-request dialog with an edition title, a note and a terms checkbox. OK is enabled
 * only while the terms are accepted and completes the base class's completion source with true;
 * Cancel completes it with false.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Refit;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class PrintRequestPopupViewModel : BasePopupViewModel
    {
        private string _editionTitle;
        private string _note;
        private bool _termsAndConditions;

        #region Constructor

        public PrintRequestPopupViewModel()
        {
            InitTermsSource();
            // Sending is allowed once the terms are accepted; either button ends the dialog.
            OkCommand = new MvxCommand(() => CompletionSource?.TrySetResult(true), () => HasValidState);
            CancelCommand = new MvxCommand(() => CompletionSource?.TrySetResult(false));
        }

        #endregion

        #region Public Properties

        public string EditionTitle
        {
            get => _editionTitle;
            set => this.SetProperty(ref _editionTitle, value); 
        }


        /// <summary>
        /// Can be set from outside but read only inside this class.
        /// </summary>
        public string EditionId
        {
            set;
            private get;
        }

        #endregion

        #region Terms&Conditions

        public List<LinkTextModel> TermsSource { get; }

        /// <summary>
        /// Under these validation attributes the note must not be blank and must be 1 to 300
        /// characters long.
        /// </summary>
        [RequiredValidation("ThisCannotBeBlank", MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(1, 300, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string Note
        {
            get => _note;
            set => this.SetProperty(ref _note, value);
        }

        public bool TermsAndConditions
        {
            get => _termsAndConditions;
            set => this.SetProperty(ref _termsAndConditions, value);
        }

        public bool HasValidState => this.TermsAndConditions;

        private void InitTermsSource()
        {
        }

        #endregion
    }
}
