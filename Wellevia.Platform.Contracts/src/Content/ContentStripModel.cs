/*
 * Describes a full content strip: its reference, title and type, the items it shows, the area it
 * belongs to and an optional creation time. Every value is a plain stored field, so the model
 * keeps no rules between them; for example, nothing makes StripType agree with the items or
 * requires Items to be set.
 */
namespace Wellevia.Platform.Contracts.Content
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Shared;

    public class ContentStripModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ContentStripRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Title;

        /// <summary>
        /// <see cref="StripType"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StripType m_StripType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<StripItemModel> m_Items;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DiscoverArea m_Area;

        /// <summary>
        /// Nullable, so a strip with no recorded creation time holds null rather than the default
        /// DateTimeOffset.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.DateTimeOffset? m_CreatedOn;

        public string ContentStripRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ContentStripRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ContentStripRef = value; } }

        public string Title { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Title; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Title = value; } }

        public StripType StripType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_StripType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_StripType = value; } }

        /// <summary>
        /// Null on a new instance, so code that enumerates it must handle null as well as an empty
        /// list.
        /// </summary>
        public IList<StripItemModel> Items { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Items; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Items = value; } }

        public DiscoverArea Area { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Area; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Area = value; } }

        public System.DateTimeOffset? CreatedOn { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_CreatedOn; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_CreatedOn = value; } }
    }
}
