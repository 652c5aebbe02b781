/*
 * Holds the offline cache database's file name and extension as separate constants.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    public static class KdaDiskCacheLocationHelper
    {
        public const string DatabaseName = "wellevia-offline-cache";

        public const string DatabaseExtension = ".db";
    }
}
