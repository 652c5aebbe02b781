using System;
using Wellevia.ClientApp.Core.Validation.Messages;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Wellevia.ClientApp.Core.Validation.Extensions
{
    /// <summary>
    /// Joins validation messages into the text a view shows.
    /// </summary>
    public static class MessageDictionaryExtensions
    {
        /// <summary>
        /// The texts of the messages, one to a line.
        /// </summary>
        public static string Text(this IEnumerable<Message> messages)
        {
            return string.Join(Environment.NewLine, messages.Where(m => !string.IsNullOrWhiteSpace(m.Text)).Select(m => m.Text));
        }

        /// <summary>
        /// The texts of the messages kept for the field, or null when there are none.
        /// </summary>
        public static string Text(this IDictionary<string, ObservableCollection<Message>> messages, string field)
        {
            return field != null && messages != null && messages.TryGetValue(field, out var fieldMessages) && fieldMessages.Count > 0
                ? fieldMessages.Text()
                : null;
        }
    }
}
