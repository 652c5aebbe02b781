/*
 * Holds the identifier strings for collection view header and footer views.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class CollectionViewDataSourceConstants
    {
        public const string HeaderIdentifier = "HeaderIdentifier";
        public const string FooterIdentifier = "FooterIdentifier";
    }
}
