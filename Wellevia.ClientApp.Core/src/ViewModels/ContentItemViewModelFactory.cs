/*
 * Creates item and strip view models. It passes the same library service to each item it builds,
 * and itself to each strip view model.
 */
using System.Collections.Generic;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class ContentItemViewModelFactory : IContentViewModelFactory
    {
        public ContentItemViewModelFactory(IContentProvider contentProvider, ILibraryService libraryService)
        {
            // Neither argument is checked here; a null provider would only surface when a
            // link-based strip calls its loader.
            _contentProvider = contentProvider;
            _libraryService = libraryService;
        }

        private readonly IContentProvider _contentProvider;
        private readonly ILibraryService _libraryService;

        /// <summary>
        /// An item shown on its own belongs to an empty strip.
        /// </summary>
        public ContentItemViewModel Create(ItemModel stripItemModel, IMvxNavigationService navigationService)
        {
            // A standalone item gets a fresh empty strip, which satisfies ContentItemViewModel's
            // non-null strip check.
            return Create(stripItemModel, new ContentStripModel { Items = new List<StripItemModel>() }, navigationService);
        }

        public ContentItemViewModel Create(ItemModel stripItemModel, ContentStripModel contentStripModel, IMvxNavigationService navigationService)
        {
            return new ContentItemViewModel(stripItemModel, contentStripModel, navigationService, _libraryService);
        }

        /// <summary>
        /// The strip loads its items from the content provider by its reference.
        /// </summary>
        public ContentStripViewModel Create(ContentStripLinkModel contentStripLinkModel, IMvxNavigationService navigationService)
        {
            // The fetch is wrapped in a lambda, so the provider is queried only when the strip
            // view model invokes it, and the area is null.
            return new ContentStripViewModel(null, contentStripLinkModel,
                () => _contentProvider.GetContentStrip(contentStripLinkModel.ContentStripRef), this, navigationService);
        }

        public ContentStripViewModel Create(ContentStripBundleModel contentStripBudnleModel, IMvxNavigationService navigationService)
        {
            // The area comes from the bundle's strip model, and is null when the bundle has none;
            // no loader is passed.
            return new ContentStripViewModel(contentStripBudnleModel.ContentStripModel?.Area, contentStripBudnleModel, this, navigationService);
        }
    }
}
