using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// The instrument icons a row's icon collection shows, in order.
    /// </summary>
    public class InstrumentIconTemplateCollection : List<InstrumentationModel>
    {
    }
}
