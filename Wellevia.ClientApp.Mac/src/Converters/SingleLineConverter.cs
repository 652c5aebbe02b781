/*
 * A string-to-string converter that adds nothing to its MvvmCross base class.
 */
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class SingleLineConverter : MvxValueConverter<string, string>
    {
    }
}
