/*
 * Extends the base definition with a description id and a parent id, both plain strings stored as
 * given, with no check that the parent id matches the id of any other definition.
 */
namespace Wellevia.Platform.Contracts.Definitions.Base
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public class BaseSettingModel : BaseDefinitionModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_DescriptionId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ParentId;

        public string DescriptionId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DescriptionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DescriptionId = value; } }

        public string ParentId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ParentId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ParentId = value; } }
    }
}
