using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Wellevia.Shared.Primitives;


namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class AnnotationV2Model
    {
        public string Id { get; set; }
        public string ToolId { get; set; }
        public string GroupId { get; set; }
        public string LayerId { get; set; }
        /// <summary>
        /// Matrix and Size come from Wellevia.Shared.Primitives; their serialized shape is set
        /// there, not here.
        /// </summary>
        public Matrix Transformation { get; set; }
        public AnnotationAction AnnotationAction { get; set; }

        public Size CanvasSize { get; set; }

        /// <summary>
        /// Newtonsoft.Json puts any JSON member with no matching property here on read and writes
        /// it back out on write, so tool-specific fields outlive a round trip through this type.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public IDictionary<string, JToken> AdditionalData { get; set; }
    }
}
