/*
 * Holds app-wide settings read from a CMS settings object: free-trial days and flow type, and the
 * list of login providers. InitAppSettings applies both parts. A part that is missing, or null
 * settings, leaves earlier values in place, and until the first init the properties keep their
 * default values.
 */
using System.Collections.Generic;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms.Release;

namespace Wellevia.ClientApp.Core.Services
{
    public class AppSettingsService : IAppSettingsService
    {
        private readonly IDeviceSettings _deviceSettings;

        public string FreeTrialDays { get; private set; }

        public FlowType FlowType { get; private set; }

        public List<LoginProvider> LoginProviders { get; private set; }

        public AppSettingsService(IDeviceSettings deviceSettings)
        {
            _deviceSettings = deviceSettings;
        }

        public void InitAppSettings(CmsSettings settings)
        {
            InitFreeTrialSettings(settings);
            InitLoginProvidersSettings(settings);
        }

        private void InitLoginProvidersSettings(CmsSettings settings)
        {
            if (settings?.LoginProviders == null) return;

            UpdateCachedLoginProviders(settings.LoginProviders);
        }

        private void InitFreeTrialSettings(CmsSettings settings)
        {
            if (settings?.FreeTrial == null) return;

            FreeTrialDays = settings.FreeTrial.Days;
            FlowType = settings.FreeTrial.FlowType;
        }

        private void UpdateCachedLoginProviders(List<LoginProvider> loginProviders)
        {
            // The list reference itself is stored, not a copy, so later changes to the CMS list
            // show here.
            LoginProviders = loginProviders;
        }
    }
}
