/*
 * Static holder for platform constants; it stays null until a caller assigns Constants.
 */
namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class PlatformConfiguration
    {
        static IPlatformConstants _platformConstants;
        public static IPlatformConstants Constants { get => _platformConstants; set => _platformConstants = value; }
    }
}
