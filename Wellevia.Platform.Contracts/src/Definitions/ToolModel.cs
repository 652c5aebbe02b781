/*
 * Describes one tool definition on top of the shared title and order: its attributes, category and
 * component ids, tags, description id and activation state. CategoryId is a plain string, so the
 * tool links to its category by id only and nothing here checks that the id exists. The class
 * declares its own DescriptionId because its direct base, unlike the setting base, has none.
 */
namespace Wellevia.Platform.Contracts.Definitions
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Platform.Contracts.Definitions.Base;
    using Wellevia.Shared;

    public class ToolModel : BaseDefinitionModel
    {
        /// <summary>
        /// Null until assigned, like Tags, so an unset list and an empty list are two different
        /// states here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<DefinitionAttributeModel> m_Attributes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_CategoryId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ComponentId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<string> m_Tags;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_DescriptionId;
        /// <summary>
        /// An enum, so a new tool starts at the enum's zero member until its state is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ToolActivationState m_ToolActivationState;

        public IList<DefinitionAttributeModel> Attributes { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Attributes; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Attributes = value; } }

        public string CategoryId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_CategoryId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_CategoryId = value; } }

        public string ComponentId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ComponentId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ComponentId = value; } }

        public IList<string> Tags { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Tags; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Tags = value; } }

        public string DescriptionId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DescriptionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DescriptionId = value; } }
        /// <summary>
        /// Like the other accessors, it only reads or stores the backing field and does not check
        /// the value.
        /// </summary>
        public ToolActivationState ToolActivationState { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ToolActivationState; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ToolActivationState = value; } }
    }
}
