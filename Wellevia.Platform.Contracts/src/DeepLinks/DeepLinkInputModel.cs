/*
 * Takes a list of catalog ids and one publisher id, which Json.NET reads from the keys eid and
 * pid.
 */
namespace Wellevia.Platform.Contracts.DeepLinks
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    public class DeepLinkInputModel
    {
        /// <summary>
        /// Sheet music EIDs
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> m_PublisherCatalogIds;

        /// <summary>
        /// PublisherId
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_PublisherId;

        /// <summary>
        /// Here eid maps to a list of strings, while the availability models map eid to a single
        /// string, so the two JSON shapes are not interchangeable.
        /// </summary>
        [JsonProperty("eid")]
        public List<string> PublisherCatalogIds { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_PublisherCatalogIds; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_PublisherCatalogIds = value; } }

        [JsonProperty("pid")]
        public string PublisherId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_PublisherId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_PublisherId = value; } }
    }
}
