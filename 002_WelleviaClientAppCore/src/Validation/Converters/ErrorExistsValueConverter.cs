using MvvmCross.Converters;
using Newtonsoft.Json.Linq;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Converters
{
    /// <summary>
    /// Bindings refer to this converter by name.
    /// </summary>
    public class ErrorExistsValueConverter : MvxValueConverter
    {
    }
}
