using System.Collections.Generic;
using System.Collections.ObjectModel;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Converters
{
    /// <summary>
    /// Takes the per-field error dictionary kept by Validator and produces a display string.
    /// </summary>
    public class ValidationMessagesConverter : MvxValueConverter<Dictionary<string, ObservableCollection<Message>>, string>
    {
    }
}
