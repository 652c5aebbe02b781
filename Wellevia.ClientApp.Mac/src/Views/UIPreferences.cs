using System;
using Foundation;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// The choices of the app's panels that are kept for the next time: in the user's defaults.
    /// </summary>
    public static class UIPreferences
    {
        private const string LastSelectedPresetSymbolTabKey = "LastSelectedPresetSymbolTab";

        /// <summary>
        /// The tab of the preset symbol panel chosen last; the common tab until one is chosen.
        /// </summary>
        public static PresetSymbolTab LastSelectedPresetSymbolTab
        {
            get => Enum.TryParse(NSUserDefaults.StandardUserDefaults.StringForKey(LastSelectedPresetSymbolTabKey), out PresetSymbolTab tab) ? tab : PresetSymbolTab.Common;
            set => NSUserDefaults.StandardUserDefaults.SetString(value.ToString(), LastSelectedPresetSymbolTabKey);
        }
    }
}
