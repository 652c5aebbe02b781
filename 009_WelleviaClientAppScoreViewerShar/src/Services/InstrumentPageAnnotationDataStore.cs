using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    public class InstrumentPageAnnotationDataStore :
        SqliteDataStore<InstrumentPageAnnotationDto>,
        IInstrumentPageAnnotationDataStore
    {
        public InstrumentPageAnnotationDataStore()
        {
        }

        public async Task<InstrumentPageAnnotationDto>
            GetEntity(string resourceRef, int page)
        {
            // The query runs synchronously; the result is only wrapped in a task.
            var entities = await Task.FromResult<IEnumerable<InstrumentPageAnnotationDto>>(
                    Table.Where(
                        t => t.ResourceRef == resourceRef && t.Page == page)
                );

            // Null when no annotation exists for that resource and page.
            return entities.FirstOrDefault();
        }
    }
}
