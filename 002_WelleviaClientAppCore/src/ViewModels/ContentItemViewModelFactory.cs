using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Holds the content provider and library service it is constructed with; neither is checked
    /// for null here.
    /// </summary>
    public class ContentItemViewModelFactory : IContentViewModelFactory
    {
        public ContentItemViewModelFactory(IContentProvider contentProvider, ILibraryService libraryService)
        {
            _contentProvider = contentProvider;
            _libraryService = libraryService;
        }

        private readonly IContentProvider _contentProvider;
        private readonly ILibraryService _libraryService;
    }
}
