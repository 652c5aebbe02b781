/*
 * Describes one field of a data card template: which entity type it belongs to, how it is named,
 * described and ordered, which UI control and data type it uses, where its choices come from, and
 * how input is checked. The values are independent stored fields; none is computed from another,
 * and nothing here checks that related values agree, such as a validation pattern being set
 * together with its error message, so any code reading this model has to apply such rules itself.
 */
namespace Wellevia.Platform.Contracts.DataEnrichment
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Shared.DataEnrichment;

    public class DataCardFieldTemplateModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Id;    

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataCardEntityType m_EntityType;       

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_PublishPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_InstructionsText;

        /// <summary>
        /// Nullable, so a field with no order given holds null instead of 0; code that sorts on it
        /// must decide where null values go.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? m_DisplayOrder;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataCardFieldUIType m_UIType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataCardFieldDataType m_DataType;

        /// <summary>
        /// A concrete List rather than an interface; it starts null, and the setter keeps the
        /// caller's list reference rather than a copy of its contents.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> m_PredefinedOptions;

        /// <summary>
        /// Nullable enum, so null means no source was set, which is a different state from the
        /// enum's zero member.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataCardFieldDataSource? m_OptionsDataSource;

        /// <summary>
        /// Defaults to false until set, so a new template allows only its listed options unless a
        /// caller turns this on.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_AllowCustomOptions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ComponentReference;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_FieldGroupId;

        /// <summary>
        /// Defaults to false, so a new template field reads as optional until a caller sets this.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_IsRequired;

        /// <summary>
        /// Kept as raw text; nothing here compiles or checks it, so it may hold a pattern that does
        /// not parse.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ValidationRegex;

        /// <summary>
        /// Linked by meaning to the validation pattern, but either one can be set without the
        /// other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_ValidationErrorMessage;

        /// <summary>
        /// Nullable, so null, meaning no credit given, stays distinct from an explicit 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? m_CreditValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_NonMapped;

        /// <summary>
        /// As in the other models, every accessor below is marked not to be inlined and only reads
        /// or writes its backing field.
        /// </summary>
        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Id; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Id = value; } }

        public DataCardEntityType EntityType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_EntityType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_EntityType = value; } }

        public string PublishPath { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_PublishPath; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_PublishPath = value; } }

        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Name; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Name = value; } }

        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Description; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_Description = value; } }

        public string InstructionsText { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_InstructionsText; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_InstructionsText = value; } }

        public int? DisplayOrder { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DisplayOrder; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DisplayOrder = value; } }

        public DataCardFieldUIType UIType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_UIType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_UIType = value; } }

        public DataCardFieldDataType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DataType; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DataType = value; } }

        public List<string> PredefinedOptions { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_PredefinedOptions; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_PredefinedOptions = value; } }

        public DataCardFieldDataSource? OptionsDataSource { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_OptionsDataSource; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_OptionsDataSource = value; } }

        public bool AllowCustomOptions { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_AllowCustomOptions; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_AllowCustomOptions = value; } }

        public string ComponentReference { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ComponentReference; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ComponentReference = value; } }

        public string FieldGroupId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_FieldGroupId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_FieldGroupId = value; } }

        public bool IsRequired { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_IsRequired; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_IsRequired = value; } }

        public string ValidationRegex { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ValidationRegex; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ValidationRegex = value; } }

        public string ValidationErrorMessage { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ValidationErrorMessage; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ValidationErrorMessage = value; } }

        public int? CreditValue { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_CreditValue; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_CreditValue = value; } }

        public bool NonMapped { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_NonMapped; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_NonMapped = value; } }
    }
}
