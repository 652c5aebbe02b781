/*
 * Adds a parent id to the shared title and order, so a widget category can hold a parent id, which
 * is a plain string stored with no check that it matches any other id.
 */
namespace Wellevia.Platform.Contracts.Definitions
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Platform.Contracts.Definitions.Base;

    public class WidgetsCategoryModel : BaseDefinitionModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ParentId;

        public string ParentId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ParentId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ParentId = value; } }
    }
}
