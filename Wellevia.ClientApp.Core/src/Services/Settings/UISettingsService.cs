/*
 * Keeps UI setting values in one dictionary, empty at first, and changes them only in batches.
 * Modify returns a fresh modifier that gathers values, and that modifier's Apply writes them into
 * the dictionary and raises SettingsChanged once. Readers go through GetSettingValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.Core.Models.Settings;

namespace Wellevia.ClientApp.Core.Services.Settings
{
    public sealed class UISettingsService : IUISettingsAccessorService, IUISettingsModifierService
    {
        private readonly IDictionary<UISettingType, UISettingValue> _currentSettings;

        public UISettingsService()
        {
            _currentSettings = new Dictionary<UISettingType, UISettingValue>
            {
            };
        }

        public event EventHandler<IDictionary<UISettingType, UISettingValue>> SettingsChanged;

        public UISettingValue GetSettingValue(UISettingType settingType)
        {
            // A setting no batch has set yet counts as visible.
            return _currentSettings.TryGetValue(settingType, out var value) ? value : UISettingValue.Visible;
        }

        /// <summary>
        /// Each call starts its own empty batch; nothing changes until that modifier's Apply.
        /// </summary>
        public IUISettingsFluentModifier Modify()
        {
            var modifier = new UISettingsFluentModifier(this);
            return modifier;
        }

        private void Apply(IDictionary<UISettingType, UISettingValue> changedSettings)
        {
            // An empty batch changes nothing and raises no event.
            if (!changedSettings.Any())
            {
                return;
            }

            foreach (var changedSetting in changedSettings)
            {
                // A value overwrites any earlier one for the same key; settings outside the batch
                // keep theirs.
                _currentSettings[changedSetting.Key] = changedSetting.Value;
            }

            // Handlers get the service's own whole dictionary, with every setting set so far, not
            // only this batch's changes.
            SettingsChanged?.Invoke(this, _currentSettings);
        }

        private class UISettingsFluentModifier : IUISettingsFluentModifier
        {
            private readonly UISettingsService _modifierService;
            private IDictionary<UISettingType, UISettingValue> _changedSettings;

            public UISettingsFluentModifier(UISettingsService modifierService)
            {
                _modifierService = modifierService;
                _changedSettings = new Dictionary<UISettingType, UISettingValue>();
            }

            public IUISettingsFluentModifier SetSettingValue(UISettingType settingType, UISettingValue newValue)
            {
                // Setting a key twice in one batch keeps the last value.
                _changedSettings[settingType] = newValue;
                return this;
            }

            public IUISettingsFluentModifier SetSettingValues(IDictionary<UISettingType, UISettingValue> changedSettings)
            {
                foreach (var changedSetting in changedSettings)
                {
                    // Entries are copied into this batch, so later changes to the passed
                    // dictionary don't affect it.
                    _changedSettings[changedSetting.Key] = changedSetting.Value;
                }

                return this;
            }

            /// <summary>
            /// The batch isn't cleared, so calling Apply again reapplies and re-announces the same
            /// values.
            /// </summary>
            public void Apply()
            {
                _modifierService.Apply(_changedSettings);
            }
        }
    }
}
