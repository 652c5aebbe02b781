/*
 * Immutable result of preparing a score: either a link type, resource id and model for a
 * successful load, or an error built through FromError.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public class ScoreRequest
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private readonly string _resourceId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private readonly object _resourceModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private readonly ScorePrepareError _error;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LinkType _linkType;

        public ScoreRequest(LinkType linkType, string resourceId, object resourceModel)
        {
            // The success path requires a non-null id and model, so callers of a successful
            // request can rely on ResourceModel being set.
            _linkType = linkType;

            _resourceId = resourceId ?? throw new ArgumentNullException(nameof(resourceId));
            _resourceModel = resourceModel ?? throw new ArgumentNullException(nameof(resourceModel));
        }

        private ScoreRequest(ScorePrepareError error)
        {
            // Error results carry an empty id, a null model and the default link type.
            _resourceId = string.Empty;

            _error = error;
        }

        /// <summary>
        /// The only way to build an error result, since the matching constructor is private.
        /// </summary>
        public static ScoreRequest FromError(ScorePrepareError error) => new ScoreRequest(error);
 
        public string ResourceId => _resourceId;

        public object ResourceModel => _resourceModel;

        public ScorePrepareError Error => _error;

        public LinkType LinkType => _linkType;
    }
}
