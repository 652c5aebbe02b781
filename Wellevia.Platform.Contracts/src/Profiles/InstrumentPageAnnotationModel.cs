/*
 * Holds one user's drawn elements for a single numbered page of a resource. It inherits identity,
 * timestamps and the deletion flag from EntityModel.
 */
using Wellevia.Platform.Contracts.Content;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class InstrumentPageAnnotationModel : EntityModel
    {
        public string UserRef { get; set; }
        public Wellevia.Platform.Contracts.Content.LinkModel Resource { get; set; }
        public int PageNumber { get; set; }
        public IList<DrawElementModel> DrawElements { get; set; }
    }
}
