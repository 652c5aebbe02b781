/*
 * Declares a synchronous source of instrument records, returned as a list.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IInstrumentRegistryService
    {
        IList<InstrumentRecord> List();
    }
}
