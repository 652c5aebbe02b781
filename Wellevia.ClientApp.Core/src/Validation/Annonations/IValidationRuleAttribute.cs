/*
 * A validation rule: it tests a value in its parent's context, and carries a severity, a message
 * text that is formatted with a name, and an Order.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public interface IValidationRuleAttribute
    {
        MessageSeverity MessageSeverity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Order is the only member that can be set after construction.
        /// </summary>
        int Order
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        string MessageText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        string FormatMessage(string name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsValid(object value, object parent);
    }
}
