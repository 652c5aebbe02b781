using System.Runtime.CompilerServices;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels.Carousel
{
    /// <summary>
    /// A carousel of content items shown one at a time, moved back and forth by its commands.
    /// </summary>
    public interface IContentCarouselsViewModel
    {
        /// <summary>
        /// The items of the carousel, in order.
        /// </summary>
        MvxObservableCollection<IContentItemViewModel> TypedCarousels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The index of the item the carousel shows.
        /// </summary>
        int CarouselIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        bool CanGoPrev
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        bool CanGoNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        IMvxCommand MovePreviousCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        IMvxCommand MoveNextCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
