using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Validation.Provider;
using Message = Wellevia.ClientApp.Core.Validation.Messages.Message;

namespace Wellevia.ClientApp.Core.Validation
{
    public class Validator : IValidator
    {
        private readonly IValidationProvider _validationProvider;

        /// <summary>
        /// Validation errors of <see cref="Validator"/>.
        /// </summary>
        private Dictionary<string, ObservableCollection<Message>> _validationErrors;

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

    }
}
