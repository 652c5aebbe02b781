/*
 * Backs the dynamic-symbol palette: the stored settings for color, size and selected symbol, and
 * the menu items built from embedded SVG resources. The constructor starts loading the settings on
 * a background task, and until that finishes the getters return defaults. Init awaits that load
 * and then builds the menu items, each with a command that toggles the selected symbol. Changing
 * SelectedSymbolType saves the settings and raises SelectedSymbolTypeChanged, whose per-item
 * handlers keep each item's IsSelected in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Extensions;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Platform;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.DynamicSymbols.Models;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public partial class DynamicSymbolsService : IDynamicSymbolsService
    {
        /// <summary>
        /// Multiplier that turns the stored size into SelectedStrokeWidth.
        /// </summary>
        private float StrokeWidthScaleFactor = 2.5f;
        
        internal const int MinimalStrokeWidth = 1;
        internal const int DefaultStrokeWidth = 4;
        internal const string DefaultSymbolColor = "#000000";        

        private const string DynamicSymbolFileExtension = ".svg";

        private readonly IDataStore<DynamicSymbolsSettings> _dataStoreSettings;
        private readonly Dictionary<DynamicSymbolType, string> _dynamicSymbolSvgDictionary;

        private DynamicSymbolsSettings _settings;

        private readonly MvxObservableCollectionEx<DynamicSymbolCollectionItemViewModel> _dynamicSymbols = new MvxObservableCollectionEx<DynamicSymbolCollectionItemViewModel>();
        private readonly Dictionary<DynamicSymbolType, DynamicSymbolCollectionItemViewModel> _symbols = new Dictionary<DynamicSymbolType, DynamicSymbolCollectionItemViewModel>();
        private EventHandler<DynamicSymbolType> _selectedSymbolTypeChanged;
        private readonly Task _settingsLoaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicSymbolsService(IDataStore<DynamicSymbolsSettings> dataStoreSettings)
        {
            _dataStoreSettings = dataStoreSettings;

            // The values of this table are matched and loaded as manifest resource names in
            // PopulateItemsPart.
            _dynamicSymbolSvgDictionary = SvgDynamicSymbolService.DynamicSymbols;
            SelectedDynamicSymbol = new DynamicSymbolSelection(this);

            // Fire and forget; Init waits for it. _settings is null until initialization
            // completes, so the setters can throw if called before then.
            _settingsLoaded = Task.Run(InitializeAsync);
        }

        public string SelectedColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _settings?.Color ?? DefaultSymbolColor;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Blank values and the current color are ignored. The save is started but not
                // awaited.
                if (!string.IsNullOrWhiteSpace(value)
                    && string.CompareOrdinal(value, _settings.Color) != 0)
                {
                    _settings.Color = value;
                    _dataStoreSettings.AddOrUpdateItemAsync(_settings);
                }
            }
        }

        public MvxObservableCollectionEx<DynamicSymbolCollectionItemViewModel> DynamicSymbols { [MethodImpl(MethodImplOptions.NoInlining)] get { return _dynamicSymbols; } }

        /// <summary>
        /// The menu item of each listed symbol.
        /// </summary>
        public IReadOnlyDictionary<DynamicSymbolType, DynamicSymbolCollectionItemViewModel> Symbols => _symbols;

        public DynamicSymbolSelection SelectedDynamicSymbol { get; }

        public DynamicSymbolType SelectedSymbolType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _settings?.SelectedSymbolType ?? DynamicSymbolType.None;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Handlers run only on a real change, after the save has been started.
                if (_settings.SelectedSymbolType != value)
                {
                    _settings.SelectedSymbolType = value;
                    _dataStoreSettings.AddOrUpdateItemAsync(_settings);
                    _selectedSymbolTypeChanged?.Invoke(this, _settings.SelectedSymbolType);
                }
            }
        }

        public int SelectedSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _settings?.Size ?? DefaultStrokeWidth;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Out-of-range sizes are clamped, so 150 is stored as 100 and -3 as 0.
                value = Math.Clamp(value, 0, 100);
                if (_settings.Size != value)
                {
                    _settings.Size = value;
                    _dataStoreSettings.AddOrUpdateItemAsync(_settings);
                }
            }
        }

        public float SelectedStrokeWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Sizes below 1 count as 1. Size 0 gives 2.5, the default 4 gives 10, and 10 is
                // also what this returns before the settings load.
                return Math.Max(MinimalStrokeWidth, _settings?.Size ?? DefaultStrokeWidth) * StrokeWidthScaleFactor;
            }
        }

        /// <summary>
        /// Explicit accessors over the backing delegate, which PopulateItemsPart also subscribes to
        /// and raises directly.
        /// </summary>
        public event EventHandler<DynamicSymbolType> SelectedSymbolTypeChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                _selectedSymbolTypeChanged += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _selectedSymbolTypeChanged -= value;
            }
        }

        /// <summary>
        /// Fills the menu once the stored settings are loaded, on the caller's thread: the menu
        /// items and the SelectedSymbolTypeChanged handlers belong to the main loop.
        /// </summary>
        public async Task Init()
        {
            await _settingsLoaded;
            PopulateItems();
        }

        /// <summary>
        /// Loads the stored settings, or stores the defaults when there are none.
        /// </summary>
        private async Task InitializeAsync()
        {
            var stored = await _dataStoreSettings.GetItemsAsync().ConfigureAwait(false);
            // Only the first stored settings item is used.
            _settings = stored?.FirstOrDefault();
            if (_settings == null)
            {
                _settings = new DynamicSymbolsSettings
                {
                    Id = Guid.NewGuid().ToString(),
                    Color = DefaultSymbolColor,
                    Size = DefaultStrokeWidth,
                    SelectedSymbolType = DynamicSymbolType.None
                };
                await _dataStoreSettings.AddOrUpdateItemAsync(_settings).ConfigureAwait(false);
            }
        }

        public Task<int> SaveSettings()
        {
            return _dataStoreSettings.AddOrUpdateItemAsync(_settings);
        }

        /// <summary>
        /// The SVG of the selected symbol, or null when none is selected.
        /// </summary>
        public string GetSelectedSymbolSvgIcon()
        {
            var type = SelectedSymbolType;
            // None, a missing table or an unknown type each give null.
            return type != DynamicSymbolType.None && _dynamicSymbolSvgDictionary != null && _dynamicSymbolSvgDictionary.TryGetValue(type, out var svg)
                ? svg
                : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Creates collection of dynamic symbols to be used in the menu.
        /// Every symbol item contains SVG image source
        /// </summary>
        private void PopulateItems()
        {
            // Only the observable list is cleared. Entries in _symbols are overwritten by key, and
            // earlier handlers stay subscribed.
            _dynamicSymbols.Clear();

            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Adagio.*");
            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Accent.*");
            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Dynamics.*");
            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Pedal.*");
            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Arpeggio.*");
            // The second pattern is an exclusion that gets combined with the first.
            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Music.*", "Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Music.dynamics_hairpin_above.svg");
            PopulateItemsPart("Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.Slash.*");
        }

        private void PopulateItemsPart(string dynamicSymbolsResourceFilter, string dynamicSymbolsResourceFilterExclusion = null)
        {
            async Task<string> ResourceToString(Assembly asm, string res)
            {
                using (var stream = asm.GetManifestResourceStream(res))
                using (var sr = new StreamReader(stream))
                    return await sr.ReadToEndAsync();
            }

            // Deferred query, evaluated once for Max and again for the loop below.
            var selectedDynamicSymbols = _dynamicSymbolSvgDictionary
                .Where(kvp =>
                    CodeResourceExtensions
                        .WildCardToRegexCaseInsensitive(
                            (string.IsNullOrWhiteSpace(dynamicSymbolsResourceFilterExclusion)
                                ? dynamicSymbolsResourceFilter
                                : $"({dynamicSymbolsResourceFilter})|~({dynamicSymbolsResourceFilterExclusion})")
                        ).IsMatch(kvp.Value)
                    && kvp.Value.EndsWith(DynamicSymbolFileExtension, StringComparison.OrdinalIgnoreCase));

            // Max throws on an empty sequence, so each filter must match at least one .svg entry.
            // The longest matched name sets the padding below.
            var selectedDynamicSymbolsMaxTextLength =
                selectedDynamicSymbols.Max(kvp => kvp.Value.Length);

            Assembly thisAssembly = typeof(DynamicSymbolsService).Assembly;
            foreach (var dynamicSymbolKeyValuePair in selectedDynamicSymbols)
            {
                var dynamicSymbolKey = dynamicSymbolKeyValuePair.Key;
                // The item's command toggles the selection. If the stored selection already has
                // this symbol's flag, it clears to None; otherwise it selects this symbol alone.
                var dynamicSymbol = (DynamicSymbolCollectionItemViewModel)null;

                // Each SVG is read by blocking on a thread-pool task. Padding is half the length
                // difference from the longest matched name, using integer division, so names of 60
                // and 55 characters give 2.
                dynamicSymbol = new DynamicSymbolCollectionItemViewModel(new SvgImageSource
                {
                    Svg = Task
                        .Run(() => ResourceToString(thisAssembly, dynamicSymbolKeyValuePair.Value))
                        .GetAwaiter()
                        .GetResult(),
                    Padding = (selectedDynamicSymbolsMaxTextLength - dynamicSymbolKeyValuePair.Value.Length) / 2
                },
                item => SelectedSymbolType =
                    !_settings.SelectedSymbolType.HasFlag(dynamicSymbolKey)
                        ? dynamicSymbolKey
                        : DynamicSymbolType.None);

                dynamicSymbol.IconPath = dynamicSymbolKeyValuePair.Value;
                dynamicSymbol.Type = dynamicSymbolKey;
                _symbols[dynamicSymbolKey] = dynamicSymbol;

                // Each item adds its own handler. Raising the event right away syncs every item
                // added so far with the stored selection.
                _selectedSymbolTypeChanged += (sender, e) => dynamicSymbol.IsSelected = e.HasFlag(dynamicSymbolKey);
                _selectedSymbolTypeChanged?.Invoke(this, _settings.SelectedSymbolType);

                // Prevents a duplicate entry in the observable list.
                if (!_dynamicSymbols.Contains(dynamicSymbol))
                    _dynamicSymbols.Add(dynamicSymbol);
            }
        }
    }
}
