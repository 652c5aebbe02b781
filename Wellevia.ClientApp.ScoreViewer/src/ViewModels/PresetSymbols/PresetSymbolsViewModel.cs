/*
 * Drives the preset symbol panel: four tab view models (All, Common, Favorites, Uploads) share one
 * selection command, and choosing a symbol, colour or size writes into
 * IPresetSymbolService.SelectedPresetSymbol. Many changes end in SwitchingTab, which leaves edit
 * mode, hides the bottom view and reloads the active tab. Colour and size changes are also
 * recorded in the settings' change history and broadcast through the MvvmCross messenger. The
 * panel shows only while connected: IsVisible combines the requested value with
 * IsInternetAvailable, and losing the connection hides it. The stored tool settings load
 * asynchronously in the constructor, and Cleanup detaches the connectivity handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;

using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.ScoreViewer.Localization;
using Wellevia.ClientApp.ScoreViewer.Messages;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{

    /// <summary>
    /// Subscribes in its constructor to the static connectivity event, held until Cleanup runs, and
    /// to the messenger through a strong subscription.
    /// </summary>
    public class PresetSymbolsViewModel : MvxViewModel
    {
        private readonly IConnectivitySettings _connectivitySettings;
        private readonly IPresetSymbolService _presetSymbolService;
        private readonly IMvxLog _log;
        private readonly IMvxCommand<IPresetSymbolCollectionItemViewModel> _presetSymbolSelectionCommand;
        private readonly IMvxCommand<IPresetSymbolCollectionItemViewModel> _removeFromFavoritesCommand;
        private readonly IMvxCommand<ColorPickerItemViewModel> _colorSelectionCommand;
        private readonly IPresetSymbolsSettingsService _presetToolWindowSettings;
        /// <summary>
        /// The four tab view models in construction order All, Favorites, Uploads, Common; the
        /// array is used to hand each of them the shared selection command.
        /// </summary>
        private readonly BasePresetSymbolViewModel[] _childViewModels;

        private bool _isVisible;
        private bool _isSelectionFavourite;
        private bool _isInEditMode;
        /// <summary>
        /// Assigned when LoadPresetToolSettings completes; it stays null until then, and also if
        /// the load fails or is cancelled.
        /// </summary>
        private PresetToolWindowSettings _presetToolSettings;
        private PresetSymbolTab _selectedTab;
        private double _sizeSelected;
        private int _selectedColorRowToScroll;
        private bool _isVisibleFavorite;
        private bool _isVisibleEditMode;
        private bool _isEnabledEditMode;
        private bool _isVisibleBottomView;
        private bool _isInternetAvailable;
        private IPresetSymbolCollectionItemViewModel _selectedPresetSymbol;

        public event EventHandler<bool> IsVisibleChanged;
        public event EventHandler<IPresetSymbolCollectionItemViewModel> SelectedPresetSymbolChanged;


        public PresetSymbolsCommonViewModel CommonViewModel { get; }
        public PresetSymbolsAllViewModel AllViewModel { get; }
        public PresetSymbolsFavoritesViewModel FavoritesViewModel { get; }
        public PresetSymbolsUploadsViewModel UploadsViewModel { get; }
        public IList<ColorPickerItemViewModel> PresetSymbolColorList { get; }

        /// <summary>
        /// The dynamic symbols listed beside the preset ones.
        /// </summary>
        public IEnumerable<DynamicSymbolCollectionItemViewModel> Dynamic => Mvx.IoCProvider.Resolve<IDynamicSymbolsService>().DynamicSymbols;
        public IMvxCommand AddRemoveFavoritePresetSymbolCommand { private get; set; }
        public IMvxCommand EnableDisableEditModeCommand { private get; set; }
        public IMvxCommand SaveSelectedPresetSymbolSizeCommand { get; }

        public string AllTabTitle { get; }
        public string CommonTabTitle { get; }
        public string FavoritesTabTitle { get; }
        public string UploadsTabTitle { get; }
        public int MinimumSize { get; }
        public int MaximumSize { get; }

        public bool IsVisible
        {
            private get => _isVisible;
            set
            {
                // Compares the requested value, not the result, with the stored state: when the
                // panel is hidden and offline, setting true leaves it hidden but still raises
                // IsVisibleChanged with false.
                var viewOpenedChange = value != _isVisible;
                _isVisible = value && _isInternetAvailable;
                if (viewOpenedChange)
                {
                    // The panel shown lists the symbols of its tab.
                    if (_isVisible)
                        SwitchingTab(_selectedTab);
                    IsVisibleChanged?.Invoke(this, _isVisible);
                }
            }
        }

        public bool IsVisibleFavorite
        {
            private get => _isVisibleFavorite;
            set
            {
                _isVisibleFavorite = value;
                RaisePropertyChanged(() => IsVisibleFavorite);
            }
        }

        public bool IsVisibleEditMode
        {
            private get => _isVisibleEditMode;
            set
            {
                _isVisibleEditMode = value;
                RaisePropertyChanged(() => IsVisibleEditMode);
            }
        }

        public bool IsEnabledEditMode
        {
            private get => _isEnabledEditMode;
            set
            {
                _isEnabledEditMode = value;
                RaisePropertyChanged(() => IsEnabledEditMode);
            }
        }

        public bool IsBottomViewVisible
        {
            get => _isVisibleBottomView;
            set
            {
                _isVisibleBottomView = value;
                RaisePropertyChanged(() => IsBottomViewVisible);
            }
        }

        public bool IsInEditMode
        {
            private get => _isInEditMode;
            set
            {
                _isInEditMode = value;
                // The message is published before the property notification, and on every set,
                // even when the value is unchanged.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new EditModeStatusChangedMessage(this, _isInEditMode));
                RaisePropertyChanged(() => IsInEditMode);
            }
        }

        public bool IsInternetAvailable
        {
            get => _isInternetAvailable;
            set
            {
                _isInternetAvailable = value;
                RaisePropertyChanged(() => IsInternetAvailable);
                // Going offline forces the panel closed through the IsVisible setter; coming back
                // online does not reopen it.
                if (!_isInternetAvailable)
                    IsVisible = IsInternetAvailable;
            }
        }

        public IPresetSymbolCollectionItemViewModel SelectedPresetSymbol
        {
            private get => _selectedPresetSymbol;
            set
            {
                // Null and the item that is already selected are ignored.
                if (value != null && value != _selectedPresetSymbol)
                {
                    _selectedPresetSymbol = value;
                    // Read before the service's selection is replaced, so it holds the previous
                    // symbol's settings.
                    var chosen = _presetSymbolService.SelectedPresetSymbol;
                    _presetSymbolService.SelectedPresetSymbol = _selectedPresetSymbol.Item;
                    // The colour and size chosen in the panel stay for the next symbol picked.
                    if (chosen != null)
                    {
                        _presetSymbolService.SelectedPresetSymbol.Color = chosen.Color;
                        _presetSymbolService.SelectedPresetSymbol.Size = chosen.Size;
                    }
                    _selectedPresetSymbol.SelectedProperties.IsSelected = true;
                    RaisePropertyChanged(() => SelectedPresetSymbol);
                    // The event fires after the property notification and carries the item view
                    // model, not its Item.
                    SelectedPresetSymbolChanged?.Invoke(this, _selectedPresetSymbol);
                }
            }
        }

        public Color SelectedPresetSymbolColor
        {
            set
            {
                // The colour is kept as the name of its PresetSymbolColor value.
                var colorName = Enum.GetName(typeof(PresetSymbolColor), ViewModelHelper.ConvertColorToPresetSymbolColor(value));
                // A colour picked before any symbol stays, with the stored size, for the symbol picked next.
                _presetSymbolService.SelectedPresetSymbol ??= new PresetToolWindowSettings { Size = _presetToolSettings.Size };
                _presetSymbolService.SelectedPresetSymbol.Color = colorName;
                ChangePresetSymbol(PresetSymbolChangeType.Color, colorName);
            }
        }

        public double SelectedPresetSymbolSize
        {
            private get => _sizeSelected;
            set
            {
                // The value is rounded, then clamped to MinimumSize..MaximumSize: 57.4 becomes 57,
                // 4 becomes 10 and 130 becomes 100, so the result always fits Int16. A symbol must
                // already be selected in the service, because its Size is written directly.
                _sizeSelected = Math.Max(MinimumSize, Math.Min(MaximumSize, Math.Round(value)));
                _presetSymbolService.SelectedPresetSymbol.Size = Convert.ToInt16(_sizeSelected);
                ChangePresetSymbol(PresetSymbolChangeType.Size, _sizeSelected);
            }
        }

        public int SelectedColorRowToScroll
        {
            get => _selectedColorRowToScroll;
            set
            {
                _selectedColorRowToScroll = value;
                RaisePropertyChanged(() => SelectedColorRowToScroll);
            }
        }

        public PresetSymbolTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                // Only a real change notifies; the tab loads here only while the panel is visible,
                // and otherwise IsVisible loads it when the panel opens.
                if (value != _selectedTab)
                {
                    _selectedTab = value;
                    RaisePropertyChanged(() => SelectedTab);
                    if (IsVisible)
                        SwitchingTab(_selectedTab);
                }
            }
        }

        public bool IsSelectedPresetSymbolFavorite
        {
            get => _isSelectionFavourite;
            set
            {
                _isSelectionFavourite = value;
                // The active tab reloads with the new favourites flag whether or not the panel is
                // visible.
                SwitchingTab(_selectedTab);
                RaisePropertyChanged(() => IsSelectedPresetSymbolFavorite);
            }
        }


        public PresetSymbolsViewModel(IPresetSymbolService presetSymbolService, IPresetSymbolsSettingsService presetToolWindowSettings, IConnectivitySettings connectivitySettings, IMvxLog log)
        {
            _log = log;
            _presetToolWindowSettings = presetToolWindowSettings;
            _connectivitySettings = connectivitySettings;
            _presetSymbolService = presetSymbolService;
            // OnlyOnRanToCompletion assigns the settings only after a successful load. The
            // constructor does not wait for it, so the favourite, colour and change-history code
            // that reads _presetToolSettings relies on that load having finished.
            _presetToolWindowSettings.LoadPresetToolSettings().ContinueWith(task => _presetToolSettings = task.Result, TaskContinuationOptions.OnlyOnRanToCompletion);
            // The assignments inside the initializer set each tab property and fill the array in
            // one step.
            _childViewModels = new BasePresetSymbolViewModel[]
            {
                AllViewModel = new PresetSymbolsAllViewModel(_presetSymbolService),
                FavoritesViewModel = new PresetSymbolsFavoritesViewModel(_presetSymbolService),
                UploadsViewModel = new PresetSymbolsUploadsViewModel(_presetSymbolService),
                CommonViewModel = new PresetSymbolsCommonViewModel(_presetSymbolService)
            };
            // Routes every tab's item selection through the SelectedPresetSymbol setter.
            _presetSymbolSelectionCommand = new MvxCommand<IPresetSymbolCollectionItemViewModel>(item => SelectedPresetSymbol = item);
            // Each tab's items select through this command.
            foreach (var childViewModel in _childViewModels)
                childViewModel.ItemSelectionCommand = _presetSymbolSelectionCommand;
            _removeFromFavoritesCommand = new MvxCommand<IPresetSymbolCollectionItemViewModel>(item => _presetToolSettings.SetFavoriteSymbol(item.Item, false).ConfigureAwait(false));
            // Routes a colour click to SelectedPresetSymbolColor, which stores the colour and
            // records the change.
            _colorSelectionCommand = new MvxCommand<ColorPickerItemViewModel>(x => SelectedPresetSymbolColor = x.Color);
            // Saving the size only leaves edit mode and hides the bottom view; the size itself is
            // already stored each time it is set.
            SaveSelectedPresetSymbolSizeCommand = new MvxCommand(EnableDisableEditModeHandler);

            AddRemoveFavoritePresetSymbolCommand = new MvxCommand<IPresetSymbolCollectionItemViewModel>(async item =>
            {
                // Requests the opposite of the item's current favourite state and keeps the
                // returned state, so the flag follows what the settings actually hold.
                var isFavorite = await _presetToolSettings.SetFavoriteSymbol(item.Item, !item.SelectedProperties.IsInFavorite);
                item.SelectedProperties.IsInFavorite = isFavorite;
                // The change is passed by symbol id to All, Common and Favorites; Uploads is not
                // told.
                AllViewModel.FavoriteSymbolChanged(item.Item.Id, isFavorite);
                CommonViewModel.FavoriteSymbolChanged(item.Item.Id, isFavorite);
                FavoritesViewModel.FavoriteSymbolChanged(item.Item.Id, isFavorite);
                // Reloads the active tab, then publishes VersionChangedMessage.
                SwitchingTab(_selectedTab);
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new VersionChangedMessage(this));
            });
            EnableDisableEditModeCommand = new MvxCommand<IPresetSymbolCollectionItemViewModel>(async item =>
            {
                // Shows a sheet whose only button is the delete entry; choosing it removes the
                // item from the Uploads list, and any error from the removal is logged, not
                // thrown.
                var stringValue = await Application.Current.MainPage.DisplayActionSheet("Select Action", null, null, ResourceProvider.DeleteSymbolsUploadTabTitle);
                if (stringValue == ResourceProvider.DeleteSymbolsUploadTabTitle)
                {
                    try
                    {
                        UploadsViewModel.PresetSymbols.Remove(item);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e.Message);
                    }
                }
                else if (stringValue == ResourceProvider.UpdateSymbolsUploadTabTitle)
                {
                    IsBottomViewVisible = true;
                }
            });
            // Each uploaded symbol is handed to the Uploads tab.
            _presetSymbolService.SymbolUploaded += async item =>
            {
                await UploadsViewModel.Upload(item);
            };
            // MvxReference.Strong keeps the handler subscribed even though the returned token is
            // discarded.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshPresetSymbolMessage>(item =>
            {
                var id = item.PresetSymbolId;
                // Returns unless the MoreFlag of both Uploads and Favorites is enabled, and then
                // returns unless the id is in the Uploads list or the Favorites items. For
                // example, with both flags on and id 7 present only in Favorites, all four tabs
                // refresh.
                if (!(UploadsViewModel.MoreFlag.IsEnabled && FavoritesViewModel.MoreFlag.IsEnabled))
                    return;
                if (UploadsViewModel.PresetSymbols.All(x => x.Item.Id != id) && FavoritesViewModel.Items.All(x => x.Item.Id != id))
                    return;
                // The four refreshes are started without awaiting, so they run concurrently and
                // the handler returns at once.
                _ = AllViewModel.Refresh();
                _ = CommonViewModel.Refresh();
                _ = FavoritesViewModel.Refresh();
                _ = UploadsViewModel.Refresh();
            }, MvxReference.Strong);

            AllTabTitle = ResourceProvider.AllTabTitle;
            CommonTabTitle = ResourceProvider.CommonTabTitle;
            FavoritesTabTitle = ResourceProvider.FavoritesTabTitle;
            UploadsTabTitle = ResourceProvider.UploadsTabTitle;

            // Nine colours; their selection command is attached in the loop below, not in each
            // initializer.
            PresetSymbolColorList = new List<ColorPickerItemViewModel>
            {
                new ColorPickerItemViewModel { Color = Color.FromHex("#000000"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#2e30ff"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#30FF00"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#FF18FF"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#ff3034"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#00E2DB"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#FF8700"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#FFFF00"), IsSelected = false },
                new ColorPickerItemViewModel { Color = Color.FromHex("#712E00"), IsSelected = false }
            };
            // A colour clicked in the strip becomes the selected symbol's colour.
            foreach (var colorItem in PresetSymbolColorList)
                colorItem.SelectColorCommand = _colorSelectionCommand;
            // The panel is not visible yet, so setting the tab loads nothing here; the tab loads
            // when IsVisible becomes true.
            SelectedTab = PresetSymbolTab.All;
            // If offline at start, the IsInternetAvailable setter sets IsVisible to false, which
            // changes nothing.
            IsInternetAvailable = CrossConnectivity.Current.IsConnected;
            // Keeps this instance subscribed to the static connectivity source until Cleanup is
            // called.
            CrossConnectivity.Current.ConnectivityChanged += ConnectionChanged;
            // Assigned last; before these lines both sizes read 0.
            MinimumSize = 10;
            MaximumSize = 100;
        }

        private async void InternetConnectionHandler()
        {

        }

        /// <summary>
        /// Losing the connection closes the panel through IsInternetAvailable.
        /// </summary>
        private void ConnectionChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsInternetAvailable = e.IsConnected;
        }

        /// <summary>
        /// Because the method is async void, callers go on without waiting, and only the Uploads
        /// branch awaits, returning to the caller before that load ends. Every branch first stores
        /// the tab in the settings service and leaves edit mode. Exceptions, including those from
        /// the awaited load, are logged and not rethrown.
        /// </summary>
        private async void SwitchingTab(PresetSymbolTab selectedTab)
        {
            try
            {
                _presetToolWindowSettings.SelectedPresetSymbolTab = selectedTab;
                _presetSymbolService.MySymbolItemEditMode = false;
                IsInEditMode = false;
                IsBottomViewVisible = false;

                // A tab value that matches none of the four branches only resets the state above.
                if (selectedTab == PresetSymbolTab.All)
                {
                    AllViewModel.StartUp(_isSelectionFavourite);
                }
                else if (selectedTab == PresetSymbolTab.Common)
                {
                    CommonViewModel.StartUp(_isSelectionFavourite);
                }
                else if (selectedTab == PresetSymbolTab.Favorites)
                {
                    FavoritesViewModel.StartUp(_isSelectionFavourite);
                }
                else if (selectedTab == PresetSymbolTab.Uploads)
                {
                    await UploadsViewModel.GetMySymbols(_isInternetAvailable, UploadsViewModel.IsInitialLoading);
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
            }
        }

        private void SetupColorAndSize()
        {
            if (_presetSymbolService.SelectedPresetSymbol == null)
            {
                return;
            }
            _sizeSelected = _presetSymbolService.SelectedPresetSymbol.Size;
            RaisePropertyChanged(() => SelectedPresetSymbolSize);
            var index = -1;
            switch (_presetSymbolService.SelectedPresetSymbol.Color)
            {
                case "black":
                    index = 0;
                    break;
                case "blue":
                    index = 1;
                    break;
                case "green":
                    index = 2;
                    break;
                case "magenta":
                    index = 3;
                    break;
                case "red":
                    index = 4;
                    break;
                case "seawater":
                    index = 5;
                    break;
                case "tangerine":
                    index = 6;
                    break;
                case "yellow":
                    index = 7;
                    break;
                case "brown":
                    index = 8;
                    break;
            }
            SelectedColorRowToScroll = index;
            ViewModelHelper.SetSelectedColorProperty(PresetSymbolColorList, index);
            RaisePropertyChanged(() => PresetSymbolColorList);
        }

        /// <summary>
        /// Used by the save-size command: it leaves edit mode, which publishes
        /// EditModeStatusChangedMessage, and hides the bottom view.
        /// </summary>
        private void EnableDisableEditModeHandler()
        {
            IsInEditMode = false;
            IsBottomViewVisible = false;
        }

        private void AllSearchHandler(bool isAvailableData)
        {
            if (!isAvailableData)
            {
                EnableDisableEditModeHandler();
            }
        }

        private void EnableDisableColors(bool isEnabled = true)
        {
            foreach (var colorItem in PresetSymbolColorList)
            {
                colorItem.Color = isEnabled ? colorItem.Color : Color.FromHex("#808080");
            }
        }

        /// <summary>
        /// Records the change in the settings history, broadcasts PresetSymbolChangedMessage and
        /// VersionChangedMessage, then reloads the active tab.
        /// </summary>
        private void ChangePresetSymbol(PresetSymbolChangeType changeType, object changeValue)
        {
            _presetToolSettings.ChangeHistory.SymbolChanged(changeType, changeValue);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new PresetSymbolChangedMessage(this, changeType));
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new VersionChangedMessage(this));
            SwitchingTab(_selectedTab);
        }

        /// <summary>
        /// Detaches from the static connectivity event, which would otherwise keep referencing this
        /// view model; the messenger subscription is not removed here.
        /// </summary>
        public void Cleanup()
        {
            CrossConnectivity.Current.ConnectivityChanged -= ConnectionChanged;
        }
    }
}
