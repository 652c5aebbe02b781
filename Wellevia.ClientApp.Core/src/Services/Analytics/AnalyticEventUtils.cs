/*
 * Holds static lookup data for analytics: the ids of the navigation events that carry nav-link
 * metadata, and a map from view-model types to their analytics events.
 */
using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Analytics
{
    public static class AnalyticEventUtils
    {
        /// <summary>
        /// The ids are cast to int, the same type as AnalyticsEvent.Id.
        /// </summary>
        private static readonly int[] _eventsWithNavlinkMetadata = new[]
            {
                (int) AnalyticsEvents.NavigationDestination,
                (int) AnalyticsEvents.NavigationDrawerOpen,
                (int) AnalyticsEvents.NavigationDrawerClosed
            };

        private static readonly IDictionary<Type, AnalyticsEvent> _viewModelToEvent;

        private static void FillNavlinkMetadata(AnalyticsEvent analyticsEvent, NavLink navLink)
        {
        }
    }
}
