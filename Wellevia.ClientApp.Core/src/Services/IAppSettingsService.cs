/*
 * App settings exposed as free trial days (a string), the FlowType and the list of login
 * providers. InitAppSettings takes CMS release settings to set these up.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms.Release;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IAppSettingsService
    {
        string FreeTrialDays { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        FlowType FlowType { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        List<LoginProvider> LoginProviders { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitAppSettings(CmsSettings releaseInfo);
    }
}
