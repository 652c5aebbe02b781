/*
 * Read side of the UI settings: it looks up one setting's value by its type, and an event passes
 * on changed settings as a dictionary keyed by type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Models.Settings;

namespace Wellevia.ClientApp.Core.Services.Settings
{
    public interface IUISettingsAccessorService
    {
        event EventHandler<IDictionary<UISettingType, UISettingValue>> SettingsChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        UISettingValue GetSettingValue(UISettingType settingType);
    }
}
