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
                { SortMenuType.My, () => new SortMyMenuProvider() },
                { SortMenuType.Default, () => new SortDefaultMenuProvider() },
                { SortMenuType.Publisher, () => new SortPublisherMenuProvider() },
                { SortMenuType.Recordings, () => new SortRecordingsMenuProvider() },
                { SortMenuType.Artists, () => new SortArtistsMenuProvider() },
                { SortMenuType.Editions, () => new SortEditionsMenuProvider() },
                { SortMenuType.Instruments, () => new SortInstrumentsMenuProvider() },
                { SortMenuType.Playlists, () => new SortPlaylistsMenuProvider() },
                { SortMenuType.Annotations, () => new SortAnnotationsMenuProvider() },
                { SortMenuType.Artworks, () => new SortArtworksMenuProvider() },
                { SortMenuType.Voices, () => new SortVoicesMenuProvider() },
                { SortMenuType.Playable, () => new SortPlayableMenuProvider() },
                { SortMenuType.Downloaded, () => new SortDownloadedMenuProvider() },
                { SortMenuType.NotDownloaded, () => new SortNotDownloadedMenuProvider() },
            }; 
        }
        
    }
}
