/*
 * Gives static access to the IAnalyticsService from the MvvmCross IoC container; the service is
 * resolved once, on first use, and then reused.
 */
using System;
using MvvmCross;

namespace Wellevia.ClientApp.Core.Services.Analytics
{
    public static class CoreAnalytics
    {
        public static IAnalyticsService Service => _lazyAnalytics.Value;

        private static Lazy<IAnalyticsService> _lazyAnalytics = new Lazy<IAnalyticsService>(() => Mvx.IoCProvider.Resolve<IAnalyticsService>());
    }
}
