/*
 * Sealed output model describing one preview token: its id, its campaign, instrument and edition
 * references, and the time it expires.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;

    public sealed class PreviewTokenOutputModel : OutputModel
    {
        #region Public Fields

        public String PrivewTokenId;
        public String CampaignRef;
        public String InstrumentRef;
        public String EditionRef;
        public DateTime ExpireAt;
        #endregion
    }
}
