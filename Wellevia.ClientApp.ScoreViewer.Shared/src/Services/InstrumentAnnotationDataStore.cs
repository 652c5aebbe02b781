using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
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
        /// layers added, their bookmark layer joined into the kept one, as a part has one bookmark
        /// layer), so one annotation stands for the resource.
        /// </summary>
        public async Task<IEnumerable<InstrumentAnnotationDto>> FindBy(string resourceRef)
        {
            var joined = new Dictionary<string, string>();
            var kept = await Join((await FindBy(t => t.ResourceRef == resourceRef)).ToList(), (annotation, other) =>
            {
                annotation.Layers = (annotation.Layers ?? new List<LayerDto>())
                    .Concat(other.Layers ?? new List<LayerDto>()).GroupBy(layer => layer.Id).Select(layer => layer.First()).ToList();
                var into = annotation.Layers.FirstOrDefault(layer => layer.Id == annotation.BookmarkLayer);
                var from = annotation.Layers.FirstOrDefault(layer => layer.Id == other.BookmarkLayer && layer != into);
                if (into == null || from == null)
                    return;
                into.Bookmarks = (into.Bookmarks ?? new List<BookMarkDto>()).Concat(from.Bookmarks ?? new List<BookMarkDto>()).GroupBy(mark => mark.Id).Select(mark => mark.First()).ToList();
                annotation.Layers.Remove(from);
                joined[from.Id] = into.Id;
            });
            // The strokes drawn on a joined bookmark layer move with it.
            var pages = joined.Count == 0 ? null : Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
            foreach (var page in pages == null ? new List<InstrumentPageAnnotationDto>() : await pages.FindBy(resourceRef))
            {
                var moved = (page.DrawElements ?? new List<DrawElementDto>()).Where(element => element.LayerId != null && joined.ContainsKey(element.LayerId)).ToList();
                moved.ForEach(element => element.LayerId = joined[element.LayerId]);
                if (moved.Count > 0)
                    await pages.AddOrUpdateItemAsync(page);
            }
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
