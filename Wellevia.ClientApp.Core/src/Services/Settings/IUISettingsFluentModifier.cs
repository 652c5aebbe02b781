/*
 * Chainable editor for UI settings: each setter returns a modifier, so calls string together, and
 * Apply closes the chain.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Models.Settings;

namespace Wellevia.ClientApp.Core.Services.Settings
{
    public interface IUISettingsFluentModifier
    {
        /// <summary>
        /// Returning the modifier lets a call read as Modify().SetSettingValue(type,
        /// value).Apply().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IUISettingsFluentModifier SetSettingValue(UISettingType settingType, UISettingValue newValue);

        [MethodImpl(MethodImplOptions.NoInlining)]
        IUISettingsFluentModifier SetSettingValues(IDictionary<UISettingType, UISettingValue> changedSettings);

        /// <summary>
        /// Ends a chain of setter calls; it returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Apply();
    }
}
