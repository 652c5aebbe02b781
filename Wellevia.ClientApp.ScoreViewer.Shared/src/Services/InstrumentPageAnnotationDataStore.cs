/*
 * Reads and writes one annotation row for each page of a resource. GetEntity loads the rows for a
 * resource and page and folds duplicates into one through the base Join, which merges their draw
 * elements by Id. FindBy(resourceRef) finds the distinct page numbers and loads each page through
 * FindBy(resourceRef, page), so every page returned has been joined and loaded. OnSaving and
 * OnLoaded keep DrawElements in step with the DrawElementsJson column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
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
                    Query(false).Where(
                        t => t.ResourceRef == resourceRef && t.PageNumber == page)
                );

            // Null when no annotation exists for that resource and page; the pages of other
            // installs stored beside it are joined to it.
            return await Join(entities.ToList(), (kept, other) => kept.DrawElements = (kept.DrawElements ?? new List<DrawElementDto>())
                .Concat(other.DrawElements ?? new List<DrawElementDto>()).GroupBy(element => element.Id).Select(element => element.First()).ToList());
        }

        public async Task<IEnumerable<InstrumentPageAnnotationDto>> FindBy(string resourceRef)
        {
            var pages = new List<InstrumentPageAnnotationDto>();
            // The default predicate search skips soft-deleted rows, and Distinct collapses
            // duplicate pages. For example, rows for pages 1, 1 and 3 give two lookups, 1 and 3,
            // and the lookup for page 1 joins its two rows and deletes one as a side effect.
            foreach (var page in (await FindBy(t => t.ResourceRef == resourceRef)).Select(t => t.PageNumber).Distinct().ToList())
                pages.Add(await FindBy(resourceRef, page));
            return pages;
        }

        public async Task<InstrumentPageAnnotationDto> FindBy(string resourceRef, int page)
        {
            // GetEntity reads through Query rather than Load, so a single row comes back with
            // DrawElements unset.
            var entity = await GetEntity(resourceRef, page);
            // OnLoaded rebuilds DrawElements from the JSON column. After a join, that column was
            // rewritten when the merged row was saved, so this gives the merged list.
            if (entity != null)
                OnLoaded(entity);
            return entity;
        }

        /// <summary>
        /// DrawElements is stored as DrawElementsJson.
        /// </summary>
        protected override void OnSaving(InstrumentPageAnnotationDto item)
        {
            // When DrawElements is null the stored JSON is left as it was, so saving a row whose
            // elements were never loaded does not clear them.
            if (item.DrawElements != null)
                item.DrawElementsJson = JsonConvert.SerializeObject(item.DrawElements);
        }

        /// <summary>
        /// A missing JSON column gives a null list, not an empty one.
        /// </summary>
        protected override void OnLoaded(InstrumentPageAnnotationDto item)
            => item.DrawElements = item.DrawElementsJson == null ? null : JsonConvert.DeserializeObject<List<DrawElementDto>>(item.DrawElementsJson);
    }
}
