using System.Collections.Generic;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Converters
{
    /// <summary>
    /// Turns a sequence of messages into one display string.
    /// </summary>
    public class SingleValidationMessageConverter : MvxValueConverter<IEnumerable<Message>, string>
    {
    }
}
