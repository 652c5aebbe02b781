/*
 * Tab identifiers whose values come from nameof, so each string always equals its constant's name.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public class IdentifierConstants
    {
        public const string ActivityTab = nameof(ActivityTab);
        public const string LibraryTab = nameof(LibraryTab);
        public const string UploadsTab = nameof(UploadsTab);
        public const string AnnotationsTab = nameof(AnnotationsTab);
        public const string OfflineTab = nameof(OfflineTab);
    }
}
