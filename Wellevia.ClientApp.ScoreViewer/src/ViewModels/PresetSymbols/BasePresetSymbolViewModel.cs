using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System.Linq;
using System;
using System.Runtime.CompilerServices;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    /// <summary>
    /// Shared base for the preset symbol tabs: remembers the last chosen symbol id and applies size
    /// or colour changes to the listed items.
    /// </summary>
    public abstract class BasePresetSymbolViewModel : MvxViewModel
    {
        private string _lastSelectedPresetSymbolId;

        protected readonly IPresetSymbolService _presetSymbolService;
        protected readonly IMvxLog _log;
        protected readonly IPresetSymbolsSettingsService _presetToolWindowSettings;

        public IMvxCommand<IPresetSymbolCollectionItemViewModel> ItemSelectionCommand;

        public string LastSelectedPresetSymbolId
        {
            set => _lastSelectedPresetSymbolId = value;
        }

        public BasePresetSymbolViewModel(IPresetSymbolService presetSymbolService,
            IPresetSymbolsSettingsService presetToolWindowSettings,
            IMvxLog log)
        {
            _log = log;
            _presetSymbolService = presetSymbolService;
            _presetToolWindowSettings = presetToolWindowSettings;
        }

        /// <summary>
        /// The symbol chosen last in any of the lists.
        /// </summary>
        protected static object CurrentlyChosenPresetSymbol { get; set; }

        /// <summary>
        /// The tab whose list this is.
        /// </summary>
        protected abstract PresetSymbolTab FilterType { get; }

        protected IMvxMessenger Bus => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        /// <summary>
        /// Whether one click on a symbol selects it.
        /// </summary>
        public bool OneClickSelect { get; set; }

        /// <summary>
        /// How far around a symbol the pointer counts as over it.
        /// </summary>
        public int PointerOverClickArea { get; private set; }

        protected void ChangePointerOverClickArea(int area)
        {
            PointerOverClickArea = area;
        }

        /// <summary>
        /// Marks the item selected (or not) and remembers it as the symbol chosen last.
        /// </summary>
        protected void ChangePresetSymbol(IPresetSymbolCollectionItemViewModel item, bool isSelected)
        {
            item.IsSelected = isSelected;
            if (!isSelected)
                return;
            LastSelectedPresetSymbolId = item.Id;
            if (item is PresetSymbolCollectionItemViewModel presetSymbol)
                CurrentlyChosenPresetSymbol = new Chord(new ChordSource(presetSymbol.Model));
        }

        protected PresetSymbolCollectionItemViewModel CreatePresetSymbol(PresetSymbolModel model)
        {
            return new PresetSymbolCollectionItemViewModel(model, PresetSymbolSize, PresetSymbolColor, ItemSelectionCommand);
        }

        protected PresetSymbolCollectionItemViewModel CreatePresetSymbol(object item)
        {
            return item as PresetSymbolCollectionItemViewModel ?? CreatePresetSymbol(item as PresetSymbolModel);
        }

        /// <summary>
        /// The size and colour new items are shown in.
        /// </summary>
        protected double PresetSymbolSize { get; set; } = 4;

        protected string PresetSymbolColor { get; set; } = "#000000";

        protected void RemovePresetSymbolFromSettingsFavorites(PresetSymbolModel model)
        {
            _presetSymbolService.RemoveFromFavourite(model.Id).Ignore();
        }

        protected void RunOnMainThread(Action action)
        {
            Mvx.IoCProvider.Resolve<MvvmCross.Base.IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
        }

        protected bool RaiseAndSetIfChanged<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref backingField, value, propertyName);
        }

        /// <summary>
        /// Usually called when all/favorite tabs are enabled/shown again
        /// </summary>
        protected abstract void ReselectLastChosenPresetSymbol();

        /// <summary>
        /// Used when changing size/color for the currently displayed pre-set symbols
        /// </summary>
        public abstract void ChangePresetSymbolVisualType(PresetSymbolChangeType changeType, object changeValue);
        
        /// <summary>
        /// Marks at most one item: the first whose Id equals the remembered id; with no remembered
        /// id or no match, nothing changes.
        /// </summary>
        protected void MarkAsSelectedLastChosenPresetSymbol(IList<IPresetSymbolCollectionItemViewModel> presetSymbols)
        {
            //Ex: NOT pressed stop in speed play mode + not a new preset tool - Must mark the last selected symbol (color)
            if (_lastSelectedPresetSymbolId is null) return;

            var presetSymbol = presetSymbols.FirstOrDefault(ps => ps.Id == _lastSelectedPresetSymbolId);
            if (presetSymbol is { })
                presetSymbol.IsSelected = true;
        }

        protected void ApplyVisualChangesOnPresetSymbols(IList<IPresetSymbolCollectionItemViewModel> presetSymbols,
            PresetSymbolChangeType changeType, object changeValue)
        {
            // Iterates over a snapshot copy, so the loop does not depend on later changes to the
            // caller's list.
            var presetSymbolsDisplayed = presetSymbols.ToList();
            foreach (var presetSymbol in presetSymbolsDisplayed)
            {
                switch (changeType)
                {
                    case PresetSymbolChangeType.Size:
                        // changeValue must be a boxed double for Size and a Xamarin.Forms.Color
                        // for Color, or the cast throws InvalidCastException.
                        presetSymbol.Size = (double)changeValue;
                        break;
                    case PresetSymbolChangeType.Color:
                        presetSymbol.Color = (Xamarin.Forms.Color)changeValue;
                        break;
                    default:
                        // Any other change type fails loudly rather than being ignored.
                        throw new System.NotSupportedException($"Unknown value:{changeType}");
                }
            }
        }
    }
}
