/*
 * Pairs a catalog id taken from a request with an edition reference and an availability flag, and
 * Json.NET serializes them under the short names eid, ref and is_available instead of the property
 * names.
 */
namespace Wellevia.Platform.Contracts.DeepLinks
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    public class DeepLinkEditionAvailabilityModel
    {
        /// <summary>
        /// The Eid in the request.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_PublisherCatalogId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_EditionRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_IsAvailable;

        /// <summary>
        /// Renaming this property in C# leaves the JSON name unchanged; editing the attribute text
        /// changes the wire name and breaks readers that expect eid.
        /// </summary>
        [JsonProperty("eid")]
        public string PublisherCatalogId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_PublisherCatalogId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_PublisherCatalogId = value; } }

        [JsonProperty("ref")]
        public string EditionRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_EditionRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_EditionRef = value; } }

        /// <summary>
        /// If the is_available key is missing from the JSON, the property keeps its default of
        /// false, so a missing key reads as not available.
        /// </summary>
        [JsonProperty("is_available")]
        public bool IsAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_IsAvailable; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_IsAvailable = value; } }
    }
}
