using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Validation.Provider;
using Wellevia.ClientApp.Core.Validation.Provider.Impl;
using Message = Wellevia.ClientApp.Core.Validation.Messages.Message;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Validation.Extensions;

namespace Wellevia.ClientApp.Core.Validation
{
    public class Validator : IValidator
    {
        private readonly IValidationProvider _validationProvider;

        /// <summary>
        /// Validation errors of <see cref="Validator"/>.
        /// </summary>
        private Dictionary<string, ObservableCollection<Message>> _validationErrors;

        private MvxViewModel _viewModel;

        /// <summary>
        /// The rules of the view model checked last, in a provider of their own: the shared
        /// provider keeps rules by property name, so there the rules of other screens (their
        /// password, their e-mail) would decide this one's validity.
        /// </summary>
        private IValidationProvider _viewModelRules;

        public Validator(IValidationProvider validationProvider)
        {
            _validationProvider = validationProvider;
        }

        public void ClearValidationErrors()
        {
            // Iterates over a copy of the keys because entries are removed during the loop.
            foreach (var key in _validationErrors.Keys.ToList())
            {
                // Keys whose messages have no text are dropped, and the rest are emptied but kept.
                if (string.IsNullOrWhiteSpace(_validationErrors[key].Text()))
                {
                    _validationErrors.Remove(key);
                }
                else
                {
                    _validationErrors[key].Clear();
                }
            }
        }


        /// <summary>
        /// Validates the view model's annotated properties and keeps the messages per field; the
        /// rules of a view model are set up on its first check.
        /// </summary>
        public bool IsValid(MvxViewModel viewModel)
        {
            if (!ReferenceEquals(_viewModel, viewModel))
            {
                _viewModelRules = new ValidationProvider();
                _viewModelRules.SetupValidation(viewModel);
                _viewModel = viewModel;
            }

            _validationErrors = _viewModelRules.PerformValidation()
                .ToDictionary(e => e.Key, e => new ObservableCollection<Message>(e.Value));
            return !_validationErrors.Values.Any(messages => messages.Any(m => m.Severity == MessageSeverity.Error));
        }

        public bool ValidateProperty(MvxViewModel viewModel, string propertyName = null)
        {
            IsValid(viewModel);
            return GetValidationErrorForField(propertyName) == null;
        }

        /// <summary>
        /// The field's messages of the last check, or null when it had none.
        /// </summary>
        public string GetValidationErrorForField(string field)
        {
            return _validationErrors != null && _validationErrors.TryGetValue(field, out var messages) && messages.Count > 0
                ? messages.Text()
                : null;
        }
    }
}
