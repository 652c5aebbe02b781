/*
 * Describes one widget definition with the same attributes, category, component, tags and
 * description id as the tool model, plus a visibility flag and a widget type in place of an
 * activation state. Both classes derive from the base definition directly, so these shared members
 * are declared twice, and a change to one class is not picked up by the other.
 */
namespace Wellevia.Platform.Contracts.Definitions
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Platform.Contracts.Definitions.Base;
    using Wellevia.Shared;

    public class WidgetModel : BaseDefinitionModel
    {
        /// <summary>
        /// Attributes and Tags start null; the setters store the caller's list reference, so a
        /// change made through either reference is seen by both.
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
        /// Defaults to false, so a widget created without setting this flag reads as not visible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_IsVisible;

        /// <summary>
        /// An enum, so an unset widget reports the enum's zero member as its type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private WidgetType m_WidgetType;

        public IList<DefinitionAttributeModel> Attributes { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Attributes; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Attributes = value; } }

        public string CategoryId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_CategoryId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_CategoryId = value; } }

        public string ComponentId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ComponentId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ComponentId = value; } }

        public IList<string> Tags { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Tags; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Tags = value; } }

        public string DescriptionId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DescriptionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DescriptionId = value; } }

        public bool IsVisible { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_IsVisible; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_IsVisible = value; } }

        public WidgetType WidgetType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_WidgetType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_WidgetType = value; } }
    }
}
