/*
 * Wraps one list of strip items as a carousel, storing whatever list reference is assigned.
 */
namespace Wellevia.Platform.Contracts.Content
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public class CarouselModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<StripItemModel> m_Items;

        /// <summary>
        /// Null until set, since no constructor creates the list; the setter keeps the caller's
        /// list itself, so later changes to that list show here.
        /// </summary>
        public IList<StripItemModel> Items { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Items; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Items = value; } }
    }
}
