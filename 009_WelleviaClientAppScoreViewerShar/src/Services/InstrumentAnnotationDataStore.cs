using System.Collections.Generic;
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

        public Task<IEnumerable<InstrumentAnnotationDto>> FindBy(string resourceRef)
            => FindBy(t => t.ResourceRef == resourceRef);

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
