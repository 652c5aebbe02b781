/*
 * Carries a reference, title and strip type for a content strip without its items, the same first
 * three values that the full strip model keeps next to its item list.
 */
namespace Wellevia.Platform.Contracts.Content
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Shared;

    public class ContentStripLinkModel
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

        /// <summary>
        /// Stored as given; nothing here checks that the reference matches an existing strip.
        /// </summary>
        public string ContentStripRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ContentStripRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ContentStripRef = value; } }

        public string Title { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Title; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Title = value; } }

        /// <summary>
        /// An enum property, so an unset instance reports the enum's zero member rather than null.
        /// </summary>
        public StripType StripType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_StripType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_StripType = value; } }
    }
}
