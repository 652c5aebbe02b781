using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    /// <summary>
    /// Stores instrument annotations using only the generic SQLite behaviour.
    /// </summary>
    public class InstrumentAnnotationDataStore :
        SqliteDataStore<InstrumentAnnotationDto>,
        IInstrumentAnnotationDataStore
    {
        public InstrumentAnnotationDataStore()
        {
        }

        /// <summary>
        /// The annotations of other installs stored beside the local one are joined to it (their
        /// layers added), so one annotation stands for the resource.
        /// </summary>
        public async Task<IEnumerable<InstrumentAnnotationDto>> FindBy(string resourceRef)
        {
            var kept = await Join((await FindBy(t => t.ResourceRef == resourceRef)).ToList(), (annotation, other) => annotation.Layers = (annotation.Layers ?? new List<LayerDto>())
                .Concat(other.Layers ?? new List<LayerDto>()).GroupBy(layer => layer.Id).Select(layer => layer.First()).ToList());
            return kept == null ? new List<InstrumentAnnotationDto>() : new List<InstrumentAnnotationDto> { kept };
        }

        /// <summary>
        /// Layers is stored as LayersJson.
        /// </summary>
        protected override void OnSaving(InstrumentAnnotationDto item)
        {
            if (item.Layers != null)
                item.LayersJson = JsonConvert.SerializeObject(item.Layers);
        }

        protected override void OnLoaded(InstrumentAnnotationDto item)
            => item.Layers = item.LayersJson == null ? null : JsonConvert.DeserializeObject<List<LayerDto>>(item.LayersJson);
    }
}
