/*
 * Payload for sharing an annotation layer. It carries the resource link, the layer both by id and
 * as a full model, the per-page annotations and the annotation version.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class AnnotationShareInfoModel
    {
        public LinkModel Link { get; set; }

        public string LayerId { get; set; }

        public LayerModel Layer { get; set; }

        public IList<InstrumentPageAnnotationModel> Pages { get; set; }

        public AnnotationVersion AnnotationVersion { get; set; }
    }
}
