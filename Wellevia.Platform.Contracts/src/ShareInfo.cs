/*
 * Describes something to share: an Id, a LinkModel from the Content namespace, and details keyed
 * by integer; all three start null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "DTO")]
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "DTO")]
    [SuppressMessage("Microsoft.Design", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "DTO")]
    public class ShareInfo
    {
        /// <summary>
        /// The empty public constructor lets a serializer or caller create an instance and fill it
        /// through the setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShareInfo()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Wellevia.Platform.Contracts.Content.LinkModel _link;

        /// <summary>
        /// Details is keyed by int; nothing in this class says which numbers are expected or what
        /// each means.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDictionary<int, string> _details;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }

        public Wellevia.Platform.Contracts.Content.LinkModel Link { [MethodImpl(MethodImplOptions.NoInlining)] get => _link; [MethodImpl(MethodImplOptions.NoInlining)] set => _link = value; }

        public IDictionary<int, string> Details { [MethodImpl(MethodImplOptions.NoInlining)] get => _details; [MethodImpl(MethodImplOptions.NoInlining)] set => _details = value; }
    }
}
