/*
 * Severity of a validation message, from information through warning to error.
 */
namespace Wellevia.ClientApp.Core.Validation.Messages
{
    public enum MessageSeverity
    {
        Information,
        Warning,
        Error
    }
}
