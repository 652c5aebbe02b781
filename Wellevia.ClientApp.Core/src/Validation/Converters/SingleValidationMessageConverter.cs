using System.Collections.Generic;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Validation.Messages;
using System;
using System.Globalization;
using System.Linq;

namespace Wellevia.ClientApp.Core.Validation.Converters
{
    /// <summary>
    /// Turns a sequence of messages into one display string.
    /// </summary>
    public class SingleValidationMessageConverter : MvxValueConverter<IEnumerable<Message>, string>
    {
        /// <summary>
        /// Shows the first message of the sequence; none gives an empty string.
        /// </summary>
        protected override string Convert(IEnumerable<Message> value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.FirstOrDefault()?.Text ?? string.Empty;
        }
    }
}
