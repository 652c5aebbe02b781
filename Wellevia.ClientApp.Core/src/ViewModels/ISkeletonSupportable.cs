namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// A screen that shows skeleton placeholders while its data loads.
    /// </summary>
    public interface ISkeletonSupportable
    {
        bool IsSkeleton { set; }
    }
}
