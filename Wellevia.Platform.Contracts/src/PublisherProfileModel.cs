/*
 * Describes a publisher by Id and Name with an optional list of sub-publishers of the same type,
 * so profiles can nest to any depth.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    [SuppressMessage("Microsoft.Design", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "DTO")]
    public class PublisherProfileModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<PublisherProfileModel> _subPublishers;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get => _name; [MethodImpl(MethodImplOptions.NoInlining)] set => _name = value; }

        /// <summary>
        /// The JSON name is sub_publishers; a null list is left out of serialized output, while an
        /// empty list is still written as [].
        /// </summary>
        [JsonProperty(PropertyName = "sub_publishers", NullValueHandling = NullValueHandling.Ignore)]
        public List<PublisherProfileModel> SubPublishers { [MethodImpl(MethodImplOptions.NoInlining)] get => _subPublishers; [MethodImpl(MethodImplOptions.NoInlining)] set => _subPublishers = value; }
    }
}
