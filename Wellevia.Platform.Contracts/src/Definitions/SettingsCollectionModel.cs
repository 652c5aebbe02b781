/*
 * Groups settings under a SettingsCollectionDefinitionType. The collection derives from
 * BaseSettingModel and its items are BaseSettingModel, so it can hold SettingModel entries or
 * further collections, nested to any depth. Both properties are write-only, and their setters
 * store nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Wellevia.Platform.Contracts.Definitions.Base;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class SettingsCollectionModel : BaseSettingModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<BaseSettingModel> items;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SettingsCollectionDefinitionType type;

        public IList<BaseSettingModel> Items
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public SettingsCollectionDefinitionType Type
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
