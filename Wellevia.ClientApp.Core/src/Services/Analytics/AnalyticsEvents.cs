namespace Wellevia.ClientApp.Core.Services.Analytics
{
    /// <summary>
    /// Ids of the analytics events whose metadata comes from a NavLink.
    /// </summary>
    public enum AnalyticsEvents
    {
        NavigationDestination = 1,
        NavigationDrawerOpen,
        NavigationDrawerClosed
    }
}
