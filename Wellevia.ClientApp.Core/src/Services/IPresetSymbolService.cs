using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Preset annotation symbols, covering the shared common set, search and the user's favourites.
    /// </summary>
    public interface IPresetSymbolService
    {
        /// <summary>
        /// Clearing the sync date makes the next load fetch the common set again.
        /// </summary>
        Task ResetCommonSymbolsSyncDate();
        /// <summary>
        /// The argument is the wait in milliseconds between retries of a failed load.
        /// </summary>
        Task LoadCommonPresetSymbols(int retryTimeoutInMilliseconds);

        Task<PagedResultModel<PresetSymbolSearchViewModel>> SearchPresetSymbols(PageableQuery searchTerm, CancellationToken cancelationToken = default);

        Task<IEnumerable<PresetSymbolModel>> GetFavoriteSymbols();

        Task<bool> IsSymbolFavourite(string id);

        Task<bool> AddToFavourite(PresetSymbolModel item);

        Task<bool> RemoveFromFavourite(string id);

        /// <summary>
        /// Reads only the local cache and does not call the server.
        /// </summary>
        Task<IEnumerable<PresetSymbolStoreItem>> GetCachedCommonPresetSymbols();

        Task<PresetSymbolStoreItem> GetFirstCachedCommonPresetSymbol();

        /// <summary>
        /// The symbol chosen for placing, with its colour and size.
        /// </summary>
        PresetToolWindowSettings SelectedPresetSymbol { get; set; }

        /// <summary>
        /// Whether the user's uploaded symbols are being edited.
        /// </summary>
        bool MySymbolItemEditMode { get; set; }

        /// <summary>
        /// The result of the last search over all symbols.
        /// </summary>
        PagedResultModel<PresetSymbolSearchViewModel> PresetSymbolsAll { get; }

        /// <summary>
        /// Raised with a symbol the user uploaded.
        /// </summary>
        event System.Action<PresetToolWindowSettings> SymbolUploaded;
    }
}
