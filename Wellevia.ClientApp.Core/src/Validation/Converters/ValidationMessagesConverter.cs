/*
 * A binding converter that shows the messages of a single field from a per-field message
 * dictionary. The converter parameter names the field.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Validation.Messages;
using System;
using System.Globalization;
using Wellevia.ClientApp.Core.Validation.Extensions;

namespace Wellevia.ClientApp.Core.Validation.Converters
{
    public class ValidationMessagesConverter : MvxValueConverter<Dictionary<string, ObservableCollection<Message>>, string>
    {
        /// <summary>
        /// The parameter names the field whose messages are shown.
        /// </summary>
        protected override string Convert(Dictionary<string, ObservableCollection<Message>> value, Type targetType, object parameter, CultureInfo culture)
        {
            // A field with no message text comes back as an empty string, so the bound label shows
            // nothing.
            return value.Text(parameter as string) ?? string.Empty;
        }
    }
}
