/*
 * Sealed model holding a single public string field, Id.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;

    public sealed class PreviewTokenTrackingCollectionOutputModel
    {
        #region Public Fields

        public String Id;
        #endregion
    }
}
