/*
 * Adds only a description id to the shared title and display order, giving a tools category the
 * same ordering fields as the tools that name it through their CategoryId.
 */
namespace Wellevia.Platform.Contracts.Definitions
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Platform.Contracts.Definitions.Base;

    public class ToolsCategoryModel : BaseDefinitionModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_DescriptionId;

        public string DescriptionId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DescriptionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DescriptionId = value; } }
    }
}
