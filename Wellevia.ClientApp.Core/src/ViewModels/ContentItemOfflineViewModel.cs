/*
 * Offline content item whose Id and Type have no setters, so they always keep their default
 * values.
 */
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels 
{
    public class ContentItemOfflineViewModel : IContentItemViewModel
    {
        public ContentItemOfflineViewModel()
        {
        }

        public string Id { get; }

        public LinkType Type { get; }
    }
}
