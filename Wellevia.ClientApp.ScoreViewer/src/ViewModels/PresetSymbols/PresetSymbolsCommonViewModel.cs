/*
 * Fills the Common tab of the preset-symbol picker and keeps each item's favourite mark in step
 * with the ids kept in the preset-tool settings. The list comes from the whole symbol collection,
 * or from ViewOptions data when a page is set. StartUp first asks the service to sync the common
 * set, then rebuilds the list through Refresh and reselects the chosen symbol. Every rebuild goes
 * through GetPresetSymbols, where a one-slot semaphore lets only one call run at a time and a
 * swapped token source lets a newer call cancel an older one that is still waiting. Changes from
 * the visual-type menu update the items and the settings, and then save the settings back.
 */
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Messages.PresetTool;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol;
using Wellevia.Shared;
using System;
using MvvmCross.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public class PresetSymbolsCommonViewModel : BasePresetSymbolViewModel
    {
        /// <summary>
        /// Lets only one GetPresetSymbols call at a time read the settings and rebuild Items, so
        /// two refreshes cannot interleave their list replacements.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        /// <summary>
        /// Belongs to the latest GetPresetSymbols call; each new call swaps in its own source and
        /// cancels the one it replaced.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private bool _isMoreDataAvailable;
        /// <summary>
        /// When set, its Data replaces the full symbol collection as the list source, and its
        /// IsMoreDataAvailable is copied on each rebuild; its items are also marked when favourites
        /// change.
        /// </summary>
        private PageViewModel _viewOptions;

        private readonly MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel> _items;

        protected CancellationTokenSource _cts
        {
            get => _cancellationTokenSource;
            private set => _cancellationTokenSource = value;
        }

        public bool IsMoreDataAvailable
        {
            get => _isMoreDataAvailable;
            private set => _isMoreDataAvailable = value;
        }

        public PageViewModel ViewOptions
        {
            set => _viewOptions = value;
            private get => _viewOptions;
        }

        public MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel> Items { get; }

        public PresetSymbolsCommonViewModel(Wellevia.ClientApp.Core.Services.IPresetSymbolService presetSymbolService)
            : base(presetSymbolService, MvvmCross.Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.IPresetSymbolsSettingsService>(), MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Logging.IMvxLog>())
        {
            _semaphore = new SemaphoreSlim(1, 1);
            Items = _items = new MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel>();
        }

        /// <summary>
        /// Passed to LoadCommonPresetSymbols on start-up.
        /// </summary>
        private const int CommonSymbolsRetryTimeout = 1000;

        protected override Wellevia.ClientApp.Core.Models.PresetSymbolTab FilterType => Wellevia.ClientApp.Core.Models.PresetSymbolTab.Common;

        /// <summary>
        /// Brings the stored common set up to date with the server, fills the list from it and
        /// marks the symbol chosen last; offline the list is filled from what is stored.
        /// </summary>
        public async void StartUp(bool isSelectionFavourite)
        {
            try
            {
                await _presetSymbolService.LoadCommonPresetSymbols(CommonSymbolsRetryTimeout);
            }
            catch (Exception e)
            {
                // A failed sync is logged and not rethrown, so the list is still built from what
                // is stored.
                _log.Error(e, "The common preset symbols could not be loaded");
            }
            // Reselection must wait for the rebuild, since it searches Items for the chosen
            // symbol.
            await Refresh();
            ReselectLastChosenPresetSymbol();
        }

        public Task Refresh() => GetPresetSymbols();

        /// <summary>
        /// The favourite mark of the symbol with the id follows a change made elsewhere.
        /// </summary>
        public void FavoriteSymbolChanged(string id, bool isFavorite)
        {
            // Every item with that id is updated; an id that is not listed changes nothing.
            foreach (var item in Items.Where(item => item.Id == id))
                item.IsInFavorite = isFavorite;
        }

        protected override void ReselectLastChosenPresetSymbol() 
        {
            // Matches an item's model id to the id of the preset symbol that the currently chosen
            // Chord came from; when no item matches, nothing is selected.
            var recentElement = Items.FirstOrDefault(x => (x as PresetSymbolCollectionItemViewModel)?.Model.Id == (CurrentlyChosenPresetSymbol as Chord)?.Source.PresetSymbol?.Id);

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
                    // Items on this tab and any ViewOptions data are marked together, and Union
                    // drops items that appear in both.
                    var items = (ViewOptions != null ? Items.Union(ViewOptions.Data) : Items.AsEnumerable()).Select(x => x as PresetSymbolCollectionItemViewModel);

                    void Mark(IEnumerable<PresetSymbolCollectionItemViewModel> presetSymbols)
                    {
                        foreach (var presetSymbol in presetSymbols)
                        {
                            // With changeValue true every item is marked; with false only ids
                            // already saved keep the mark. For example, saved ids {a} with items a
                            // and b leaves a marked, while b is unmarked and removed from the
                            // saved favourites.
                            var isMarked = (favoriteSymbolIds?.Contains(presetSymbol.Model.Id) ?? false) || (bool)changeValue;

                            presetSymbol.Update(FilterType, isMarked);

                            // The id is added only when it is missing, so repeated calls do not
                            // duplicate it; a null settings list stays null.
                            if (isMarked && (favoriteSymbolIds?.All(x => x != presetSymbol.Model.Id) ?? true))
                                favoriteSymbolIds?.Add(presetSymbol.Model.Id);
                            else if (!isMarked)
                                this.RemovePresetSymbolFromSettingsFavorites(presetSymbol.Model);
                        }
                    }

                    Mark(items);
                    this.Bus.TriggerPublish(new PresetSymbolsChangeVisualTypeMessage(new PresetSymbolsChangeVisualTypeEventArgs(changeType, changeValue)));
                    break;
                case PresetSymbolChangeType.PointerOverClickArea:
                    ChangePointerOverClickArea((int)changeValue);
                    break;
                case PresetSymbolChangeType.OneClickSelect:
                    OneClickSelect = (bool)changeValue;
                    break;
                case PresetSymbolChangeType.FromStartEnd:
                    // Turning this off is passed to other views through the bus; turning it on
                    // rebuilds this list without waiting.
                    if((bool)changeValue == false)
                        this.Bus.TriggerPublish(new PresetSymbolsChangeVisualTypeMessage(new PresetSymbolsChangeVisualTypeEventArgs(changeType, changeValue)));
                    else
                        GetPresetSymbols().Ignore();
                    
                    break;
            }

            // Runs for every case, saving the ids that Mark added to the settings list in place.
            await PresetToolDataContext.UpdateSettingsPresetSymbolAsync(settings);
        }
        
        private async Task GetPresetSymbols()
        {
            // The new source is stored before the old one is cancelled, so _cts always names the
            // latest call.
            var oldCts = _cts;

            var cts = new CancellationTokenSource();
            _cts = cts;

            oldCts?.Cancel();
            
            // If a newer call cancels this token while it waits, WaitAsync throws
            // OperationCanceledException before the try, so there is no release for a slot that
            // was never taken; once past the wait, the call runs to the end.
            await _semaphore.WaitAsync(cts.Token);

            try
            {
                var settings = await PresetToolDataContext.GetSettingsAsync();
                var favoriteSymbolIds = settings.FavoritePresetSymbols;

                void Mark(IEnumerable<PresetSymbolCollectionItemViewModel> presetSymbols)
                {
                    foreach (var presetSymbol in presetSymbols)
                    {
                        var isMarked = (favoriteSymbolIds?
                                           .Contains(presetSymbol.Model.Id) ?? false);

                        presetSymbol.Update(FilterType, isMarked);
                    }
                }

                IsMoreDataAvailable = ViewOptions?.IsMoreDataAvailable ?? false;

                // Items are built and marked before the hop; only the swap into Items and the
                // message run on the main thread.
                var items = (ViewOptions?.Data.Select(CreatePresetSymbol) ?? PresetSymbolCollection.GetAll().Select(CreatePresetSymbol)).ToList();
               
                Mark(items);
                
                this.RunOnMainThread(() =>
                {
                    // The sync message is published after the swap, so listeners see the new list.
                    Items.ReplaceWith(items);
                    this.Bus.TriggerPublish(new PresetSymbolsSynchronizeVisualTypeMessage(new PresetSymbolsChangeVisualTypeEventArgs(PresetSymbolChangeType.Presets, FilterType)));
                });
            }
            finally
            {
                // Released in finally so that a failed settings read or build does not block later
                // refreshes.
                _semaphore.Release();
            }
        }
    }
}
