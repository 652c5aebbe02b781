namespace Wellevia.ClientApp.Mac.Config
{
    /// <summary>
    /// Border drawn around bordered controls (rounded buttons, an active search field).
    /// </summary>
    public static class NSBorderConfig
    {
        public const float Width = 1f;
    }
}
