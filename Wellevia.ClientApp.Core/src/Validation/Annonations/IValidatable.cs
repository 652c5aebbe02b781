/*
 * Something that validates itself and returns the outcome as a list of messages.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public interface IValidatable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        MessageList Validate();
    }
}
