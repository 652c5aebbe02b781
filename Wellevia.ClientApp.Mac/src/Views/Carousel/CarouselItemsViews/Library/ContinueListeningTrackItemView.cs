using System;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Carousel;

namespace Wellevia.ClientApp.Mac.Views.Carousel.CarouselItemsViews.Library
{
    /// <summary>
    /// The carousel's item view of a continue-reading page.
    /// </summary>
    [Register("ContinueListeningTrackItemView")]
    public class ContinueListeningTrackItemView : NSView
    {
        public ContinueListeningTrackItemView()
        {
        }

        public ContinueListeningTrackItemView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// The page the view shows; null shows none.
        /// </summary>
        public SnipReadCarouselViewModel ViewModel { get; set; }
    }
}
