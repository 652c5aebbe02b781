using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class SortMenuProviderFactory : ISortMenuProviderFactory
    {       
        private Dictionary<SortMenuType, Func<ISortMenuProvider>> providers;
        
        public SortMenuProviderFactory()
        {
            // Each entry is a factory delegate, so every lookup can build a new provider. A
            // SortMenuType missing from this table has no provider.
            this.providers = new Dictionary<SortMenuType, Func<ISortMenuProvider>>
            {
                { SortMenuType.Music, () => new SortMusicMenuProvider() },
                { SortMenuType.Artists, () => new SortArtistsMenuProvider() },
                { SortMenuType.Playlists, () => new SortPlaylistsMenuProvider() },
                // Uploads sort as music does: by title, the most recent first, or by artist.
                { SortMenuType.Uploads, () => new SortMusicMenuProvider() },
            }; 
        }

        /// <summary>
        /// A new provider on every call; null for a type without one.
        /// </summary>
        public ISortMenuProvider CreateProvider(SortMenuType menuType)
        {
            return providers.TryGetValue(menuType, out var create) ? create() : null;
        }
        
    }
}
