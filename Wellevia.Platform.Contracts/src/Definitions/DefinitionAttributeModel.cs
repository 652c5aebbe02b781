/*
 * Extends BaseDefinitionModel with attribute traits: editable and predefined flags, a
 * DefinitionAttributeType, an untyped value and a value format id. Each property has only a
 * setter, and each setter ignores its value. Any code in the class that read the backing fields
 * would see null, false or the enum's zero value.
 */
using System.Diagnostics;

using Wellevia.Platform.Contracts.Definitions.Base;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class DefinitionAttributeModel : BaseDefinitionModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isEditable;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isPreDefined;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DefinitionAttributeType type;

        /// <summary>
        /// The value is typed as object, so this one field can carry a value of any kind. The class
        /// does not check that value against the type field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object value;

        /// <summary>
        /// The format is stored as a string id, not as a format object, and nothing here resolves
        /// it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string valueFormatId;

        public bool IsEditable
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool IsPreDefined
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public DefinitionAttributeType Type
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public object Value
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string ValueFormatId
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
