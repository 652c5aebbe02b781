namespace Wellevia.ClientApp.Core.Platform
{
    /// <summary>
    /// The app that hosts the score viewer.
    /// </summary>
    public class GatewayApplication
    {
        public static GatewayApplication Current { get; set; } = new GatewayApplication();

        public NavigationMessenger NavigationMessenger { get; } = new NavigationMessenger();
    }
}
