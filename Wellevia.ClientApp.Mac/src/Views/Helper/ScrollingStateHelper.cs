namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// Whether a collection view may be scrolled from code now: false while such a scroll runs, so
    /// the scroll events it raises do not start another.
    /// </summary>
    public static class ScrollingStateHelper
    {
        public static bool CanControllCollectionView { get; set; } = true;
    }
}
