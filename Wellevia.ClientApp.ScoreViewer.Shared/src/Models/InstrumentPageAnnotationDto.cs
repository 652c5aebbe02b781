/*
 * A per-page annotation record for one resource and page number; sqlite-net ignores the
 * DrawElements list, so DrawElementsJson is the stored column.
 */
using System.Collections.Generic;
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public class InstrumentPageAnnotationDto : Entity
    {
        public string ResourceRef { get; set; }
        public int ResourceType { get; set; }
        public int PageNumber { get; set; }

        [Ignore]
        public IList<DrawElementDto> DrawElements { get; set; }

        public string DrawElementsJson { get; set; }
    }
}
