/*
 * Describes one setting on top of BaseSettingModel: its SettingDefinitionType, a default value,
 * flags for visibility, forcing and sync, and a list of DefinitionAttributeModel entries.
 * SettingsCollectionModel also derives from BaseSettingModel, so single settings and collections
 * can share one list. Every property has only a setter that discards its value, so each field
 * stays at its default.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Wellevia.Platform.Contracts.Definitions.Base;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class SettingModel : BaseSettingModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SettingDefinitionType type;

        /// <summary>
        /// The default is typed as object, so it can be of any kind, and the class does not check
        /// it against type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object defaultValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isVisibleForUser;

        /// <summary>
        /// This flag is held beside defaultValue, but the class applies no rule that links the two.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isDefaultValueForced;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isSyncable;

        /// <summary>
        /// Reuses DefinitionAttributeModel, so each attribute of a setting carries its own
        /// editable, predefined, type, value and format fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<DefinitionAttributeModel> attributes;

        public SettingDefinitionType Type
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public object DefaultValue
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool IsVisibleForUser
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool IsDefaultValueForced
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool IsSyncable
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public IList<DefinitionAttributeModel> Attributes
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
