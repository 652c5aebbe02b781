/*
 * Keeps the Favorites tab of the preset-symbol picker listing the symbols whose ids are saved as
 * favourites in the preset-tool settings. StartUp and Refresh rebuild Items from those ids through
 * the symbol collection and then reselect the chosen symbol. FavoriteSymbolChanged adds or removes
 * single items as changes arrive from elsewhere. Menu changes rebuild or update the list and then
 * save the settings back.
 */
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Messages;
using Wellevia.ClientApp.ScoreViewer.Messages.PresetTool;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol;
using Wellevia.ClientApp.ScoreViewer.Enums;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public class PresetSymbolsFavoritesViewModel : BasePresetSymbolViewModel
    {
        private readonly MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel> _items;
        private bool _isFavoritePresetSymbolsExists;

        public MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel> Items { get; }
        public IMvxCommand<IPresetSymbolCollectionItemViewModel> RemoveFromFavoritesCommand;
        public string AddToFavorites { get; }

        /// <summary>
        /// Write-only; FavoriteSymbolChanged sets it to whether any item is left.
        /// </summary>
        public bool IsFavoritePresetSymbolsExists
        {
            set => _isFavoritePresetSymbolsExists = value;
        }

        public PresetSymbolsFavoritesViewModel(Wellevia.ClientApp.Core.Services.IPresetSymbolService presetSymbolService)
            : base(presetSymbolService, MvvmCross.Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.IPresetSymbolsSettingsService>(), MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Logging.IMvxLog>())
        {
            Items = _items = new MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel>();
        }

        protected override Wellevia.ClientApp.Core.Models.PresetSymbolTab FilterType => Wellevia.ClientApp.Core.Models.PresetSymbolTab.Favorites;

        /// <summary>
        /// Whether more favourites can be loaded after those listed.
        /// </summary>
        public LoadMoreFlag MoreFlag { get; } = new LoadMoreFlag();

        public async void StartUp(bool isSelectionFavourite)
        {
            // Reselection waits for the rebuild, since it looks for the chosen symbol in Items.
            await Refresh();
            ReselectLastChosenPresetSymbol();
        }

        public Task Refresh() => GetPresetSymbols();

        /// <summary>
        /// A symbol made a favourite elsewhere joins the list; one that is no longer a favourite
        /// leaves it.
        /// </summary>
        public void FavoriteSymbolChanged(string id, bool isFavorite)
        {
            if (!isFavorite)
            {
                // Matches are copied first because removing from Items while enumerating it would
                // throw.
                foreach (var item in Items.Where(item => item.Id == id).ToList())
                    Items.Remove(item);
            }
            else if (Items.All(item => item.Id != id) && PresetSymbolCollection.Get(id) is { } symbol)
            {
                // Reached only when the id is not listed yet and the collection returns its
                // symbol, so a repeat call or an unknown id leaves the list as it is; the new item
                // is marked as a favourite at once.
                var item = CreatePresetSymbol(symbol);
                item.IsInFavorite = true;
                Items.Add(item);
            }
            // Recomputed on every call, even when nothing changed.
            IsFavoritePresetSymbolsExists = Items.Count > 0;
        }

        protected override void ReselectLastChosenPresetSymbol()
        {
            var recentElement =  Items.FirstOrDefault(x => (x as PresetSymbolCollectionItemViewModel)?.Model.Id == (CurrentlyChosenPresetSymbol as Chord)?.Source.PresetSymbol?.Id);

            if (recentElement != null)
                this.ChangePresetSymbol(recentElement, true);
        }

        public override async void ChangePresetSymbolVisualType(PresetSymbolChangeType changeType, object changeValue)
        {
            var settings = await PresetToolDataContext.GetSettingsAsync();
            var favoriteSymbolIds = settings.FavoritePresetSymbols;

            switch (changeType)
            {
                case PresetSymbolChangeType.Favorites:
                    // A missing favourites list gives an empty list, as in Mark.
                    var favoritePresetSymbols = favoriteSymbolIds?.Select(x => PresetSymbolCollection.Get(x)).ToList() ?? new List<PresetSymbolModel>();
                    // The list is rebuilt from the saved ids in their stored order, replacing
                    // whatever was shown.
                    var itemsFavorites = favoritePresetSymbols.Select(CreatePresetSymbol).ToList();

                    void Mark(IEnumerable<PresetSymbolCollectionItemViewModel> presetSymbols)
                    {
                        foreach (var presetSymbol in presetSymbols)
                        {
                            // With changeValue true every item is marked; with false only ids
                            // found in the settings keep the mark, and the rest are removed from
                            // the saved favourites.
                            var isMarked = (favoriteSymbolIds?.Contains(presetSymbol.Model.Id) ?? false) || (bool)changeValue;

                            presetSymbol.Update(FilterType, isMarked);

                            if(!isMarked)
                                this.RemovePresetSymbolFromSettingsFavorites(presetSymbol.Model);
                        }
                    }

                    Mark(itemsFavorites);

                    // The list is replaced only after marking, so the view never shows items
                    // before Update has run on them.
                    _items.ReplaceWith(itemsFavorites);
                    this.Bus.TriggerPublish(new PresetSymbolsChangeVisualTypeMessage(new PresetSymbolsChangeVisualTypeEventArgs(changeType, changeValue)));
                    break;
                case PresetSymbolChangeType.PointerOverClickArea:
                    ChangePointerOverClickArea((int)changeValue);
                    break;
                case PresetSymbolChangeType.OneClickSelect:
                    OneClickSelect = (bool)changeValue;
                    break;
                case PresetSymbolChangeType.FromStartEnd:

                    // Turning this off is broadcast to other views; turning it on rebuilds this
                    // list in the background without waiting.
                    if ((bool)changeValue == false)
                        this.Bus.TriggerPublish(new PresetSymbolsChangeVisualTypeMessage(new PresetSymbolsChangeVisualTypeEventArgs(changeType, changeValue)));
                    else
                        GetPresetSymbols().Ignore();

                    break;
            }

            // Saved for every case, including those that did not touch the settings.
            await PresetToolDataContext.UpdateSettingsPresetSymbolAsync(settings);
        }

        private async Task GetPresetSymbols()
        {
            // A null or empty favourites list yields an empty source, so Items is cleared.
            async Task<IEnumerable<PresetSymbolModel>> GetSource()
            {
                var settings = await PresetToolDataContext.GetSettingsAsync();
                if (settings.FavoritePresetSymbols?.Count > 0)
                {
                    return settings.FavoritePresetSymbols.Select(x => PresetSymbolCollection.Get(x));
                }

                return new List<PresetSymbolModel>();
            }

            // Select is deferred, so items are created and updated only when ReplaceWith walks the
            // sequence.
            var items = (await GetSource()).Select(CreatePresetSymbol);
            // Each symbol listed here is a favourite, so the favourites button takes it out.
            items = items.Select(item => { item.Update(FilterType, true); return item; });

            _items.ReplaceWith(items);
        }
    }
}
