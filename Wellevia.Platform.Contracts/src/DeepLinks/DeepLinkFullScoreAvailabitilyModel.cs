/*
 * Holds the same eid and ref pair as the edition availability model, under the same JSON names,
 * but without the availability flag, so both models read the same two keys from a payload.
 */
namespace Wellevia.Platform.Contracts.DeepLinks
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    public class DeepLinkFullScoreAvailabitilyModel
    {
        /// <summary>
        /// The Eid in the request.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_PublisherCatalogId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_EditionRef;

        [JsonProperty("eid")]
        public string PublisherCatalogId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_PublisherCatalogId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_PublisherCatalogId = value; } }

        /// <summary>
        /// When ref is absent from the JSON, this property stays null.
        /// </summary>
        [JsonProperty("ref")]
        public string EditionRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_EditionRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_EditionRef = value; } }
    }
}
