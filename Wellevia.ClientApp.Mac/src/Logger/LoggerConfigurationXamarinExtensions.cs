/*
 * Default NSLog template: bracketed level, then message, newline and exception.
 */
using Serilog.Configuration;

namespace Wellevia.ClientApp.Mac.Logger
{
    public static class LoggerConfigurationXamarinExtensions
    {
        const string DefaultNSLogOutputTemplate = "[{Level}] {Message:l}{NewLine:l}{Exception:l}";
    }
}
