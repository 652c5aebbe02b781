/*
 * View that IContentLoader methods receive: observable collections of content strips and carousel
 * pages, plus a settable internet-availability flag.
 */
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Discovery
{
    public interface IDiscoveryView
    {
        MvxObservableCollection<IContentStripViewModel> ContentStrips { get; }
        MvxObservableCollection<IContentItemViewModel> CarouselPages { get; }
        bool IHaveInternet { get; set; }
    }
}
