using MvvmCross.Converters;
using Newtonsoft.Json.Linq;
using Wellevia.ClientApp.Core.Validation.Messages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Wellevia.ClientApp.Core.Validation.Extensions;

namespace Wellevia.ClientApp.Core.Validation.Converters
{
    /// <summary>
    /// Bindings refer to this converter by name.
    /// </summary>
    public class ErrorExistsValueConverter : MvxValueConverter
    {
        /// <summary>
        /// True when the per-field messages hold any for the field named by the parameter, or when a
        /// plain message sequence holds an error.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IDictionary<string, ObservableCollection<Message>> messages)
                return messages.Text(parameter as string) != null;
            return value is IEnumerable<Message> list && list.Any(m => m.Severity == MessageSeverity.Error);
        }
    }
}
