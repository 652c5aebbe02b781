using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Extensions
{
    /// <summary>
    /// Holds no members yet.
    /// </summary>
    public static class MessageDictionaryExtensions
    {
    }
}
