namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// How the items of a content strip are laid out.
    /// </summary>
    public enum GridViewType
    {
        Square,
        Full,
        Hero
    }
}
