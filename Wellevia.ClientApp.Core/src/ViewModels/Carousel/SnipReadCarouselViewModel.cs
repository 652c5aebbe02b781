using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels.Carousel
{
    /// <summary>
    /// A carousel page that continues the item the user was last reading; the discover screen
    /// shows it in its continue-listening item view.
    /// </summary>
    public class SnipReadCarouselViewModel : MvxViewModel
    {
    }
}
