/*
 * Fetches edition models and their instrument parts by parts source, and an instrument edition by
 * instrument id. GetModel takes the source first, GetParts takes it second.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public interface IPartsProvider
    {
        Task<EditionModel> GetModel(PartsSource partsSource, string id);

        Task<IList<InstrumentModel>> GetParts(string editionId, PartsSource partsSource);
        
        Task<InstrumentEditionModel> GetInstrumentEdition(string instrumentId);
    }
}
