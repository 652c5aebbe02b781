/*
 * Holds the descriptive data of one asset as five settable values with no checks or defaults
 * beyond the language's, so a new instance has null strings and a zero length until a caller fills
 * them in.
 */
namespace Wellevia.Platform.Contracts.Content
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public class AssetModel
    {
        /// <summary>
        /// Each backing field is hidden from the debugger, so inspecting an instance shows only the
        /// matching property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Url;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_AssetType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ContentType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long m_ContentLength;

        /// <summary>
        /// Each accessor is kept from being inlined by the JIT, so it stays a real call; the getter
        /// returns the field and the setter stores any string, null included, unchanged.
        /// </summary>
        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Id; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Id = value; } }

        public string Url { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Url; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Url = value; } }

        public string AssetType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_AssetType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_AssetType = value; } }

        public string ContentType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ContentType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ContentType = value; } }

        /// <summary>
        /// A long, so sizes past the int range fit; nothing here stops a negative value from being
        /// stored.
        /// </summary>
        public long ContentLength { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ContentLength; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ContentLength = value; } }
    }
}
