/*
 * Backs the annotation palette of an open score: it tracks the selected tool, persists pen
 * settings, drives the symbol dialogs, text entry and page layout menu, and keeps an in-memory
 * cache of drawn elements. A tool tap goes through SetToolSelected to SetHighlightedIconStatus,
 * which records _penSelected and sets every icon flag, and then raises PenSelectionChanged. Pen,
 * highlighter and text taps reuse _penSettings when it is already in that mode and otherwise
 * create and save new settings. Add and Remove first update the bookmark manager's store and touch
 * _annotationsCache only after success, keyed by the element's ParentId. SetCurrentLayer must run
 * first, since it sets _annotation and _currentLayer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Presentation.DialogHelper;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.KdaViewer.MessageTypes;
using Wellevia.ClientApp.ScoreViewer.Messages;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Properties;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Utils;
using Wellevia.ClientApp.ScoreViewer.Utils.Cache;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Wellevia.DynamicSymbols.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    public partial class AnnotationXamarinViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts the print flow for the open score; used only by PrintIconTapped.
        /// </summary>
        private readonly IPrintNavigationService _printNavigationService;
        private readonly IUISettingsAccessorService _uiSettingsAccessorService;
        /// <summary>
        /// Holds the last chosen page layout; ChangeLayoutModeAsync writes it and
        /// LoadPageLayoutMenuAsync reads the newest entry back.
        /// </summary>
        private readonly IDataStore<LayoutModeSettings> _layoutSettingsDataStore;
        /// <summary>
        /// Its show and hide events drive SuggestionModel and SuggestionIsVisible through the two
        /// handlers subscribed in the constructor.
        /// </summary>
        private readonly IPageLayoutHintService _layoutHintService;

        public event EventHandler OpenDynamicSymbolView;
        public event EventHandler CloseDynamicSymbolView;

        /// <summary>
        /// Raised once pen settings are restored or saved, so the palette can reread them.
        /// </summary>
        public EventHandler LoadedPenSetting;
        /// <summary>
        /// Raised by SetToolSelected after the icon flags already reflect the new tool.
        /// </summary>
        public EventHandler<PenSelection> PenSelectionChanged;
        public EventHandler<LayoutMode> LayoutModeChanged;

        /// <summary>
        /// Membership in this array makes IsColorPickerAvailable and IsPenSizePickerAvailable true.
        /// Both properties test the same array, so they always agree.
        /// </summary>
        private readonly PenSelection[] _toolsWithColorAndSizePicker =
        {
            PenSelection.Pen,
            PenSelection.Highlighter,
            PenSelection.DynamicSymbol,
            PenSelection.Text
        };

        /// <summary>
        /// Used when SelectedPenSize is not positive and as EraserSelectedSize in every settings
        /// object built by CreatePenSetting.
        /// </summary>
        private const double PenSizeDefault = 12;
        private const double TextSizeDefault = 24;
        /// <summary>
        /// Parsed by CreatePenSetting when no pen colour has been chosen yet.
        /// </summary>
        private const string PenColourDefault = "#738391";
        private const string EraiserColourDefault = "#FFFFFFFF";
        private const double DisabledPaletteButtonOpacity = 0.2; // 20% opacity.
        private const double EnabledPaletteButtonOpacity = 1d; // 100% opacity.
        /// <summary>
        /// Alpha 255 is fully opaque; the highlighter uses half of it, 255 / 2 = 127 in integer
        /// division.
        /// </summary>
        private const int OpaqueAlpha = 255; // Used for preventing an alpha assignment overflow.

        private readonly IScreenInfo _screenInfo;

        private readonly IBookmarkManager _bookmarkManager;
        /// <summary>
        /// Assigned in the constructor, so it is never null afterwards. LoadPenSetting and the pen,
        /// highlighter and text taps replace it.
        /// </summary>
        private PenSettingsDto _penSettings;
        /// <summary>
        /// Stays null until SetCurrentLayer runs. Add and Remove take the store path only for
        /// elements whose ParentId is a key of its MetaData.
        /// </summary>
        private InstrumentAnnotationDto _annotation;
        private KdaStoreItem _model;
        public ReadOnlyCollection<PageLayoutMenuItem> PageLayoutMenuItems { get; }
        /// <summary>
        /// Stays null until SetCurrentLayer runs. Add's fallback branch reads its Id.
        /// </summary>
        private Layer _currentLayer;
        private PresetSymbolsViewModel _presetSymbolsViewModel;
        private DynamicSymbolsViewModel _dynamicSymbolsViewModel;
        private IDynamicSymbolsService _dynamicSymbolsService;
        private IDrawElementFactory _drawElementFactory;
        /// <summary>
        /// Written only by SetHighlightedIconStatus. It decides picker availability and is saved as
        /// SelectedPenId.
        /// </summary>
        private PenSelection _penSelected;
        /// <summary>
        /// Keys are strings: page numbers in RemoveById, element ParentIds in Add and Remove, and
        /// layer ids in SetCurrentLayer.
        /// </summary>
        private MemoryCache<string> _annotationsCache;

        /// <summary>
        /// Gives an empty string until SetCurrentLayer has chosen a layer.
        /// </summary>
        public string CurrentLayerId
            => _currentLayer?.Id ??
               string.Empty;

        /// <summary>
        /// The annotation layers of the open score with their elements.
        /// </summary>
        public ObservableCollection<DrawingLayer> Layers { get; } = new ObservableCollection<DrawingLayer>();

        private string _smartString;
        private SKColor _selectedPenSKColour;
        private SKBlendMode _selectedBlendMode;
        private byte _selectedAlpha;
        private SKTypeface _typeFace;
        private double _palletXTranslation;
        /// <summary>
        /// Starts at 1, set in the constructor.
        /// </summary>
        private double _zoomScale;
        private double _selectedPenSize;
        private double _selectedPenSizeRadius;
        private double _selectedColourSizeRadius;
        private bool _eraserIconSelected;
        private bool _textIconSelected;
        private bool _moveIconSelected;
        private double _palletXTransform;
        private bool _penIconSelected;
        private bool _highlighterIconSelected;
        private string _inputText;
        private List<ShapePrediction> _shapePredictions;
        private bool _originalSmartSelected;
        private bool _textBoxIsVisible;
        private bool _isHelpVisible;
        private bool _isStoreOfflineEnabled;
        private double _penColourOpacity;
        private double _penSizeOpacity;
        private bool _presetSymbolIconSelected;
        private bool _dynamicSymbolIconSelected;
        private string _selectedPresetIcon;
        private string _selectedDynamicIcon;
        private bool _isPresetSymbolsDialogVisible;
        private bool _isDynamicSymbolsBackgroundVisible;
        private bool _lassoIconSelected;
        private string _textBoxInputText;
        private double _selectedTextSize;
        private bool _pageLayoutMenuIsVisible;
        private LayoutMode _selectedLayoutMode;
        private SuggestionModel _suggestionModel;
        private bool _suggestionIsVisible;
        private Constraint _pageLayoutFlyoutMenuPosition;
        private SKPath _lastSmartPath;
        private Size _scoreSize;
        private bool _isNavigationMode;

        /// <summary>
        /// Reads the bookmark manager each time. SelectedLayoutMode instead holds the mode chosen
        /// in the menu or loaded from the layout store.
        /// </summary>
        public LayoutMode CurrentLayoutMode => _bookmarkManager.GetCurrentLayoutMode();

        public LayoutMode SelectedLayoutMode
        {
            get { return _selectedLayoutMode; }
            private set
            {
                _selectedLayoutMode = value;
                OnPropertyChanged(nameof(SelectedLayoutMode));
            }
        }

        public SuggestionModel SuggestionModel
        {
            get { return _suggestionModel; }
            set
            {
                _suggestionModel = value;
                OnPropertyChanged(nameof(SuggestionModel));
            }
        }

        public string SmartString
        {
            get { return _smartString; }
            set
            {
                _smartString = value;
                OnPropertyChanged(nameof(SmartString));
            }
        }

        /// <summary>
        /// Rebuilt from the stored SKColor's byte channels (0–255). CreatePenSetting can change the
        /// colour directly without raising this property's change notification.
        /// </summary>
        public Color SelectedPenColour
        {
            get { return Color.FromRgba(_selectedPenSKColour.Red, _selectedPenSKColour.Green, _selectedPenSKColour.Blue, _selectedPenSKColour.Alpha); }
            set
            {
                _selectedPenSKColour = value.ToSKColor();
                OnPropertyChanged(nameof(SelectedPenColour));
            }
        }

        public bool PageLayoutMenuIsVisible
        {
            get { return _pageLayoutMenuIsVisible; }
            set
            {
                _pageLayoutMenuIsVisible = value;
                OnPropertyChanged(nameof(PageLayoutMenuIsVisible));
            }
        }

        public bool SuggestionIsVisible
        {
            get { return _suggestionIsVisible; }
            set
            {
                _suggestionIsVisible = value;
                OnPropertyChanged(nameof(SuggestionIsVisible));
            }
        }

        public SKBlendMode SelectedBlendMode
        {
            get { return _selectedBlendMode; }
            set
            {
                _selectedBlendMode = value;
                OnPropertyChanged(nameof(SelectedBlendMode));
            }
        }

        public SKTypeface TypeFace
        {
            get { return _typeFace; }
            set
            {
                _typeFace = value;
                OnPropertyChanged(nameof(TypeFace));
            }
        }

        public byte SelectedAlpha
        {
            get { return _selectedAlpha; }
            set
            {
                _selectedAlpha = value;
                OnPropertyChanged(nameof(SelectedAlpha));
            }
        }

        public double PalletXTranslation
        {
            get { return _palletXTranslation; }
            set
            {
                _palletXTranslation = value;
                OnPropertyChanged(nameof(PalletXTranslation));
            }
        }

        public double ZoomScale
        {
            get { return _zoomScale; }
            set
            {
                _zoomScale = value;
                OnPropertyChanged(nameof(ZoomScale));
            }
        }

        public double SelectedPenSize
        {
            get { return _selectedPenSize; }
            set
            {
                _selectedPenSize = value;
                OnPropertyChanged(nameof(SelectedPenSize));
            }
        }

        public double SelectedTextSize
        {
            get { return _selectedTextSize; }
            set
            {
                _selectedTextSize = value;
                OnPropertyChanged(nameof(SelectedTextSize));
            }
        }

        public double SelectedPenSizeRadius
        {
            get { return _selectedPenSizeRadius; }
            set
            {
                _selectedPenSizeRadius = value;
                OnPropertyChanged(nameof(SelectedPenSizeRadius));
            }
        }

        public string SelectedPresetIcon
        {
            get { return _selectedPresetIcon; }
            set
            {
                _selectedPresetIcon = value;
                OnPropertyChanged(nameof(SelectedPresetIcon));
            }
        }

        public string SelectedDynamicIcon
        {
            get { return _selectedDynamicIcon; }
            set
            {
                _selectedDynamicIcon = value;
                OnPropertyChanged(nameof(SelectedDynamicIcon));
            }
        }

        public double SelectedColourSizeRadius
        {
            get { return _selectedColourSizeRadius; }
            set
            {
                _selectedColourSizeRadius = value;
                OnPropertyChanged(nameof(SelectedColourSizeRadius));
            }
        }

        public bool IsDynamicSymbolsBackgroundVisible
        {
            get { return _isDynamicSymbolsBackgroundVisible; }
            set
            {
                _isDynamicSymbolsBackgroundVisible = value;
                OnPropertyChanged(nameof(IsDynamicSymbolsBackgroundVisible));
            }
        }

        public bool PresetSymbolIconSelected
        {
            get { return _presetSymbolIconSelected; }
            set
            {
                _presetSymbolIconSelected = value;
                OnPropertyChanged(nameof(PresetSymbolIconSelected));
            }
        }

        public bool DynamicSymbolIconSelected
        {
            get { return _dynamicSymbolIconSelected; }
            set
            {
                _dynamicSymbolIconSelected = value;
                OnPropertyChanged(nameof(DynamicSymbolIconSelected));
            }
        }

        public bool PenIconSelected
        {
            get { return _penIconSelected; }
            set
            {
                _penIconSelected = value;
                OnPropertyChanged(nameof(PenIconSelected));
            }
        }

        public bool HighlighterIconSelected
        {
            get { return _highlighterIconSelected; }
            set
            {
                _highlighterIconSelected = value;
                OnPropertyChanged(nameof(HighlighterIconSelected));
            }
        }

        public bool EraserIconSelected
        {
            get { return _eraserIconSelected; }
            set
            {
                _eraserIconSelected = value;
                OnPropertyChanged(nameof(EraserIconSelected));
            }
        }

        public bool TextIconSelected
        {
            get { return _textIconSelected; }
            set
            {
                _textIconSelected = value;
                OnPropertyChanged(nameof(TextIconSelected));
            }
        }

        public bool MoveIconSelected
        {
            get { return _moveIconSelected; }
            set
            {
                _moveIconSelected = value;
                OnPropertyChanged(nameof(MoveIconSelected));
            }
        }

        public bool LassoIconSelected
        {
            get { return _lassoIconSelected; }
            set
            {
                _lassoIconSelected = value;
                OnPropertyChanged(nameof(LassoIconSelected));
            }
        }

        public double PalletXTransform
        {
            get { return _palletXTransform; }
            set
            {
                _palletXTransform = value;
                OnPropertyChanged(nameof(PalletXTransform));
            }
        }

        public string InputText
        {
            get { return _inputText; }
            set
            {
                _inputText = value;
                OnPropertyChanged(nameof(InputText));
            }
        }

        public Constraint PageLayoutFlyoutMenuPosition
        {
            get { return _pageLayoutFlyoutMenuPosition; }
            set
            {
                _pageLayoutFlyoutMenuPosition = value;
                OnPropertyChanged(nameof(PageLayoutFlyoutMenuPosition));
            }
        }

        /// <summary>
        /// Asks the IoC container on each read, so this is true only while a score navigation
        /// service is registered.
        /// </summary>
        public bool IsScoreNavigatorEnabled => Mvx.IoCProvider.TryResolve(out Wellevia.ClientApp.Core.Services.ScoreViewerNavigation.IScoreNavigationService _);

        public bool IsStoreOfflineEnabled
        {
            get { return _isStoreOfflineEnabled; }
            set
            {
                _isStoreOfflineEnabled = value;
                OnPropertyChanged(nameof(IsStoreOfflineEnabled));
            }
        }

        /// <summary>
        /// Example: with _penSelected Eraser, Lasso or Move this is false and the palette buttons
        /// are dimmed to 0.2 opacity.
        /// </summary>
        public bool IsColorPickerAvailable => _toolsWithColorAndSizePicker.Any(x => x == _penSelected);
        public bool IsPenSizePickerAvailable => _toolsWithColorAndSizePicker.Any(x => x == _penSelected);

        public List<ShapePrediction> ShapePredictions
        {
            get { return _shapePredictions; }
            set
            {
                _shapePredictions = value;
                OnPropertyChanged(nameof(ShapePredictions));
            }
        }

        public bool OriginalSmartSelected
        {
            get { return _originalSmartSelected; }
            set
            {
                _originalSmartSelected = value;
                OnPropertyChanged(nameof(OriginalSmartSelected));
            }
        }

        public double PenColorOpacity
        {
            get { return _penColourOpacity; }
            set
            {
                _penColourOpacity = value;
                OnPropertyChanged(nameof(PenColorOpacity));
            }
        }

        public double PenSizeOpacity
        {
            get { return _penSizeOpacity; }
            set
            {
                _penSizeOpacity = value;
                OnPropertyChanged(nameof(PenSizeOpacity));
            }
        }

        public bool TextBoxIsVisible
        {
            get { return _textBoxIsVisible; }
            set
            {
                _textBoxIsVisible = value;
                OnPropertyChanged(nameof(TextBoxIsVisible));
            }
        }

        public bool IsPresetSymbolsDialogVisible
        {
            get { return _isPresetSymbolsDialogVisible; }
            set
            {
                _isPresetSymbolsDialogVisible = value;
                OnPropertyChanged(nameof(IsPresetSymbolsDialogVisible));
            }
        }

        public string TextBoxInputText
        {
            get { return _textBoxInputText; }
            set
            {
                _textBoxInputText = value;
                OnPropertyChanged(nameof(TextBoxInputText));
            }
        }

        /// <summary>
        /// Write-only. Each assignment, including null when a suggestion is cleared, hands the path
        /// and the screen's MaxSize to CheckForCorrection. It then notifies SuggestionModel rather
        /// than this property.
        /// </summary>
        public SKPath LastSmartPath
        {
            set
            {
                _suggestionModel.CheckForCorrection(value, _screenInfo.MaxSize);
                OnPropertyChanged(nameof(SuggestionModel));
            }
        }

        public PresetSymbolsViewModel PresetSymbolsViewModel
        {
            get { return _presetSymbolsViewModel; }
            set
            {
                _presetSymbolsViewModel = value;
                OnPropertyChanged(nameof(PresetSymbolsViewModel));
            }
        }

        public DynamicSymbolsViewModel DynamicSymbolsViewModel
        {
            get { return _dynamicSymbolsViewModel; }
            set
            {
                _dynamicSymbolsViewModel = value;
                OnPropertyChanged(nameof(DynamicSymbolsViewModel));
            }
        }

        /// <summary>
        /// These three commands have only getters, and nothing in this class assigns them.
        /// </summary>
        public Command ShowPresetSymbolsDialogCommand { get; }

        public Command HidePresetSymbolsDialogCommand { get; }

        public Command HideDynamicSymbolsCommand { get; }


        /// <summary>
        /// Builds a new Command on every read. The first tap selects the tool but leaves the dialog
        /// closed, because SetToolSelected opens it and the next lines close it. Later taps toggle
        /// the dialog and hide the dynamic symbol view.
        /// </summary>
        public Command PresetSymbolIconTapped => new Command(() =>
        {
            if (_presetSymbolIconSelected)
            {
                if (_dynamicSymbolsViewModel is { IsVisible: true })
                {
                    SetDynamicSymbolsBackgroundVisibility(false);
                }

                SetPresetSymbolsDialogVisibility(!_isPresetSymbolsDialogVisible);
                _dynamicSymbolsViewModel.IsVisible = false;
            }
            else
            {
                // SetToolSelected already sets the preset flag and opens the dialog through
                // SetHighlightedIconStatus; the following lines restate the flags and close the
                // dialog again.
                SetToolSelected(PenSelection.PresetSymbol);
                PresetSymbolIconSelected = true;
                DynamicSymbolIconSelected = false;
                SetPresetSymbolsDialogVisibility(false);
                if (_dynamicSymbolsViewModel is { IsVisible: true })
                {
                    SetDynamicSymbolsBackgroundVisibility(false);
                    _dynamicSymbolsViewModel.IsVisible = false;
                }
            }
        });

        /// <summary>
        /// On the first tap this selects the tool with everything closed. On later taps it toggles
        /// the dynamic symbol view and its background independently, so they stay in step only if
        /// they started in the same state.
        /// </summary>
        public Command DynamicSymbolIconTapped => new Command(() =>
        {
            if (_dynamicSymbolIconSelected)
            {
                if (_dynamicSymbolsViewModel != null)
                {
                    _dynamicSymbolsViewModel.IsVisible = !_dynamicSymbolsViewModel.IsVisible;
                    SetDynamicSymbolsBackgroundVisibility(!_isDynamicSymbolsBackgroundVisible);
                    // The background field already holds the toggled value here, so
                    // OpenDynamicSymbolView fires exactly when the background has just become
                    // visible.
                    if (_isDynamicSymbolsBackgroundVisible)
                    {
                        OpenDynamicSymbolView?.Invoke(this, null);
                    }
                    else
                    {
                        CloseDynamicSymbolView?.Invoke(this, null);
                    }

                    SetPresetSymbolsDialogVisibility(false);
                }
            }
            else
            {
                SetToolSelected(PenSelection.DynamicSymbol);
                DynamicSymbolIconSelected = true;
                PresetSymbolIconSelected = false;
                SetPresetSymbolsDialogVisibility(false);
                if (_dynamicSymbolsViewModel != null)
                {
                    SetDynamicSymbolsBackgroundVisibility(false);
                    _dynamicSymbolsViewModel.IsVisible = false;
                }
            }
        });

        /// <summary>
        /// Tapping the pen while it is already selected publishes a tooltip message instead of
        /// reselecting it.
        /// </summary>
        public Command PenIconTapped => new Command(() =>
        {
            Analytics.Track("Annotation_Pen");
            if (_penIconSelected)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowToolTipMessage(this));
            }
            else
            {
                SetToolSelected(PenSelection.Pen);
                PenIconSelected = true;
                // This runs before _penSettings may be replaced below, so the highlighter-mode
                // check inside it still sees the previous settings.
                SetPenSizeAndColorOpacity();
                if (_penSettings is { IsPenMode: true })
                {
                    SelectedBlendMode = _penSettings.PenBlendMode;
                }
                else
                {
                    // CreateDefaultPenSetting also sets SelectedBlendMode to SrcOver and
                    // SelectedAlpha to 255 as side effects. Saving then raises LoadedPenSetting.
                    _penSettings = CreateDefaultPenSetting();
                    SavePenSetting();
                }

                Analytics.Track("PenSelected");
            }
        });

        public Command HighlighterIconTapped => new Command(() =>
        {
            Analytics.Track("Annotation_Highlighter");
            if (_highlighterIconSelected)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowToolTipMessage(this));
            }
            else
            {
                SetToolSelected(PenSelection.Highlighter);
                HighlighterIconSelected = true;
                SetPenSizeAndColorOpacity();
                // Keeps stored highlighter settings. Otherwise it creates Multiply at alpha 127
                // and saves them.
                if (_penSettings is { IsHighlighterMode: true })
                {
                    SelectedBlendMode = _penSettings.HighlighterBlendMode;
                }
                else
                {
                    _penSettings = CreateHighLighterSettings();
                    SavePenSetting();
                }

                Analytics.Track("HighliterSelected");
            }
        });

        /// <summary>
        /// The eraser does not create or save settings. It takes its size and blend mode from the
        /// current _penSettings, which is Clear for any settings built by CreatePenSetting.
        /// </summary>
        public Command EraserIconTapped => new Command(() =>
        {
            Analytics.Track("Annotation_Eraser");
            if (_eraserIconSelected)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowToolTipMessage(this));
            }
            else
            {
                SetToolSelected(PenSelection.Eraser);
                EraserIconSelected = true;
                SetPenSizeAndColorOpacity();
                // The same stored value is used as both the size and the radius.
                SelectedPenSize = _penSettings.EraserSelectedSize;
                SelectedPenSizeRadius = _penSettings.EraserSelectedSize;
                SelectedBlendMode = _penSettings.EraserBlendMode;
                Analytics.Track("EraserSelected");
            }
        });

        public Command TextIconTapped => new Command(() =>
        {
            Analytics.Track("Annotation_Text");
            if (_textIconSelected)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowToolTipMessage(this));
            }
            else
            {
                SetToolSelected(PenSelection.Text);
                TextIconSelected = true;
                SetPenSizeAndColorOpacity();
                if (_penSettings is { IsTextMode: true })
                {
                    SelectedBlendMode = _penSettings.TextBlendMode;
                }
                else
                {
                    _penSettings = CreateTextSetting();
                    SavePenSetting();
                }

                Analytics.Track("TextSelected");
            }
        });

        /// <summary>
        /// Lasso and Move change only the selection flags and the menu; pen size, colour and blend
        /// mode stay as they were.
        /// </summary>
        public Command LassoIconTapped => new Command(() =>
        {
            Analytics.Track("Annotation_Lasso");
            if (_lassoIconSelected)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowToolTipMessage(this));
            }
            else
            {
                SetToolSelected(PenSelection.Lasso);
                LassoIconSelected = true;
                SetPageLayoutMenuVisibility(false);
                Analytics.Track("LassoSelected");
            }
        });

        public Command MoveIconTapped => new Command(() =>
        {
            Analytics.Track("Annotation_Move");
            if (_moveIconSelected)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowToolTipMessage(this));
            }
            else
            {
                SetToolSelected(PenSelection.Move);
                MoveIconSelected = true;
                SetPageLayoutMenuVisibility(false);
                Analytics.Track("MoveSelected");
            }
        });

        /// <summary>
        /// Write-only; it forwards straight to the draw element factory, which uses it when
        /// building elements.
        /// </summary>
        public Size ScoreSize
        {
            set => _drawElementFactory.ScoreSize = value;
        }

        /// <summary>
        /// Identifies the score by the bookmark manager's metadata Id and title. When
        /// StartPrintAsync returns false the user sees a dialog and the Print event is not tracked.
        /// </summary>
        public IMvxCommand PrintIconTapped => new MvxAsyncCommand(async () =>
        {
            Analytics.Track("Annotation_Print");
            var navigationArgs = new PrintNavigationArgs
            {
                ScoreId = _bookmarkManager.ScoreMetadata.Id,
                Title = _bookmarkManager.Title
            };
            if (!await _printNavigationService.StartPrintAsync(navigationArgs))
            {
                await DialogHelper.ShowMessageAsync(Resources.MessageInformation, Resources.InstrumentSelectionNotAvailable);
            }
            else
            {
                Analytics.Track("Print");
            }
        });

        public bool IsHelpVisible
        {
            get { return _isHelpVisible; }
            set
            {
                _isHelpVisible = value;
                OnPropertyChanged(nameof(IsHelpVisible));
            }
        }

        /// <summary>
        /// Raises no change notification, unlike the other properties, so bindings do not see later
        /// writes.
        /// </summary>
        public bool IsNavigationMode
        {
            get => _isNavigationMode;
            set => _isNavigationMode = value;
        }

        /// <summary>
        /// Parses every cache key with int.Parse. This expects all current keys to be integer
        /// strings and throws FormatException otherwise.
        /// </summary>
        public List<int> LoadedPages => _annotationsCache.GetKeys().Select(x => int.Parse(x)).ToList();

        public AnnotationXamarinViewModel(IBookmarkManager bookmarkManager,
            IDynamicSymbolsService dynamicSymbolsService, IPrintNavigationService printNavigationService,
            IUISettingsAccessorService uiSettingsAccessorService, IDrawElementFactory drawElementFactory,
            IScreenInfo screenInfo)
        {
            // The other services are null-checked below, but this one is not. LastSmartPath and
            // TogglePageLayoutMenuVisibility dereference it.
            _screenInfo = screenInfo;
            _bookmarkManager = bookmarkManager ?? throw new ArgumentNullException(nameof(bookmarkManager));
            _uiSettingsAccessorService = uiSettingsAccessorService ?? throw new ArgumentNullException(nameof(uiSettingsAccessorService));
            _drawElementFactory = drawElementFactory ?? throw new ArgumentNullException(nameof(drawElementFactory));
            _dynamicSymbolsService = dynamicSymbolsService ?? throw new ArgumentNullException(nameof(dynamicSymbolsService));
            _printNavigationService = printNavigationService ?? throw new ArgumentNullException(nameof(printNavigationService));
            _zoomScale = 1;
            // These two services come from the container rather than the constructor arguments, so
            // they must be registered before this view model is built.
            _layoutSettingsDataStore = Mvx.IoCProvider.Resolve<IDataStore<LayoutModeSettings>>();
            _suggestionModel = new SuggestionModel();
            // The limit is 64 × 1024 × 1024 = 67,108,864 bytes, and a page is released ten minutes
            // after it was last requested.
            _annotationsCache = new MemoryCache<string>(AnnotationsCacheByteSize, AnnotationsCacheReleaseAfter);
            _layoutHintService = Mvx.IoCProvider.Resolve<IPageLayoutHintService>();

            // A new suggestion is copied into the bindable properties; they are cleared once it is
            // taken or dismissed (reset to null).
            _suggestionModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(_suggestionModel.Suggestion))
                {
                    if (_suggestionModel.Suggestion == null)
                    {
                        LastSmartPath = null;
                        OriginalSmartSelected = false;
                        ShapePredictions = null;
                        SmartString = null;
                        return;
                    }

                    // This assignment runs CheckForCorrection through the LastSmartPath setter
                    // before the prediction properties change.
                    LastSmartPath = _suggestionModel.Suggestion.OriginalSymbol;
                    OriginalSmartSelected = true;
                    ShapePredictions = _suggestionModel.Suggestion.Symbols.ToList();
                    // Expects at least one predicted symbol; First throws
                    // InvalidOperationException on an empty list.
                    SmartString = _shapePredictions.First().AltText;
                }
            };

            // Annotations for a bookmark are loaded only when its state reaches Stable. Other
            // states are ignored.
            bookmarkManager.BookmarkChanged += (sender, e) =>
            {
                if (e.State == BookmarkData.Stable)
                {
                    _bookmarkManager.LoadScoreAnnotation(e.Bookmark.Id);
                }
            };

            PageLayoutMenuItems = GetPageLayoutMenuItems();

            _layoutHintService.SuggestionShowRequested += _layoutHintService_SuggestionRequested;
            _layoutHintService.SuggestionHideRequested += _layoutHintService_SuggestionHideRequested;

            // Until stored pen settings are loaded, the palette has the default pen's.
            _penSettings = CreateDefaultPenSetting();

            // Sets the flag directly, so _penSelected keeps its default value and the other icon
            // flags stay false until a tool is chosen or settings are loaded.
            PresetSymbolIconSelected = true;
            SelectedTextSize = TextSizeDefault;
            // Despite its name, this only subscribes to the symbol service's selection event.
            AssignCommands();
        }


        private void _layoutHintService_SuggestionHideRequested(object sender, EventArgs e)
        {
            SuggestionIsVisible = false;
        }

        /// <summary>
        /// The requested model replaces the current SuggestionModel, so the LastSmartPath setter
        /// works on it from then on.
        /// </summary>
        private void _layoutHintService_SuggestionRequested(object sender, SuggestionModel e)
        {
            SuggestionModel = e;
            SuggestionIsVisible = true;
        }

        /// <summary>
        /// For each of the eight listed tools exactly one flag ends up true; any other value clears
        /// them all. The preset dialog is opened exactly when the preset tool is chosen.
        /// </summary>
        public void SetHighlightedIconStatus(PenSelection penSelection)
        {
            _penSelected = penSelection;
            HighlighterIconSelected = penSelection == PenSelection.Highlighter;
            PenIconSelected = penSelection == PenSelection.Pen;
            EraserIconSelected = penSelection == PenSelection.Eraser;
            TextIconSelected = penSelection == PenSelection.Text;
            LassoIconSelected = penSelection == PenSelection.Lasso;
            MoveIconSelected = penSelection == PenSelection.Move;
            PresetSymbolIconSelected = penSelection == PenSelection.PresetSymbol;
            DynamicSymbolIconSelected = penSelection == PenSelection.DynamicSymbol;
            SetPresetSymbolsDialogVisibility(_presetSymbolIconSelected);
        }

        public void Clear()
        {
            _annotationsCache.Clear();
        }

        /// <summary>
        /// Removes only the first element with that id from the page's cached list, and only from
        /// memory; the store is left unchanged. If the page has no list or no such element, nothing
        /// happens.
        /// </summary>
        public void RemoveById(int pageNumber, string elementId)
        {
            if (_annotationsCache.Get(pageNumber.ToString()) is List<DrawElement> elements)
            {
                var drawElement = elements.FirstOrDefault(x => x.Id == elementId);

                if (drawElement != null)
                {
                    elements.Remove(drawElement);

                    // The same list is written back so the cache entry is stored again after the
                    // change.
                    _annotationsCache.Set(pageNumber.ToString(), elements);
                }
            }
        }

        /// <summary>
        /// Async void: callers cannot await it and learn it has finished only through
        /// LoadedPenSetting. With an empty store that event fires with the constructor defaults.
        /// With a mode outside the four cases it returns without firing.
        /// </summary>
        public async void LoadPenSetting()
        {
            var penSettings = await Mvx
                .IoCProvider
                .Resolve<IDataStore<PenSettingsDto>>()
                .GetItemsAsync();

            if (penSettings.Any())
            {
                // Only the first stored entry is read; SavePenSetting clears the store before each
                // write.
                _penSettings = penSettings.First();

                switch (_penSettings.CurrentPenMode)
                {
                    case PenMode.Default:
                    {
                        // The pen case keeps the blend mode and alpha already set, which are
                        // SrcOver and 255 from the constructor unless changed since.
                        SetHighlightedIconStatus(PenSelection.Pen);
                        SetPenSizeAndColorOpacity();
                        break;
                    }

                    case PenMode.Highlighter:
                    {
                        SetHighlightedIconStatus(PenSelection.Highlighter);
                        SetPenSizeAndColorOpacity();
                        // The highlighter draws with its stored blend mode and alpha.
                        SelectedBlendMode = _penSettings.HighlighterBlendMode;
                        SelectedAlpha = _penSettings.Alpha;
                        break;
                    }

                    case PenMode.Eraser:
                    {
                        SetHighlightedIconStatus(PenSelection.Eraser);
                        SetPenSizeAndColorOpacity();
                        break;
                    }

                    case PenMode.Text:
                    {
                        // Unlike the other cases, this goes through SetToolSelected, so it also
                        // closes the layout menu and raises PenSelectionChanged.
                        SetToolSelected(PenSelection.Text);
                        TextIconSelected = true;
                        SetPenSizeAndColorOpacity();
                        break;
                    }

                    default:
                        return;
                }
            }

            LoadedPenSetting?.Invoke(this, null);
        }

        /// <summary>
        /// Acts only on elements whose ParentId is known to the loaded annotation; others are
        /// ignored. The cached list is changed only after the store removal returns true.
        /// </summary>
        public async void Remove(DrawElement drawElement)
        {
            // check if dto was loaded or if this was a created onTap
            if (_annotation is { MetaData: { } } && _annotation.MetaData.ContainsKey(drawElement.ParentId))
            {
                var dto = _annotation.ToDrawElementDto(drawElement);

                if (await _bookmarkManager.RemoveFromCacheAndStore(drawElement.ParentId, dto))
                {
                    if (_annotationsCache.Get(drawElement.ParentId) is List<DrawElement> elements)
                    {
                        // List.Remove matches by Equals, so the caller must pass the same element
                        // or one equal to it.
                        elements.Remove(drawElement);

                        _annotationsCache.Set(drawElement.ParentId, elements);
                    }
                }
            }
        }

        /// <summary>
        /// Async void wrapper around AddAsync; failures and completion are not reported to the
        /// caller.
        /// </summary>
        public async void Add(DrawElement drawElement)
        {
            async Task AddAsync(DrawElement elem)
            {
                // check if annotation obejct has been loaded from db.
                if (_annotation is { MetaData: { } } && _annotation.MetaData.ContainsKey(elem.ParentId))
                {
                    var dto = _annotation.ToDrawElementDto(elem);

                    // A false result leaves the cache untouched, so memory never holds an element
                    // the store rejected.
                    if (await _bookmarkManager.AddToCacheAndStore(elem.ParentId, dto))
                    {
                        if (_annotationsCache.Get(elem.ParentId) is List<DrawElement> elements)
                        {
                            // The cached list is changed in place here, without calling Set again.
                            elements.Add(elem);
                        }
                        else
                        {
                            _annotationsCache.Set(elem.ParentId, new List<DrawElement> { elem });
                        }
                    }
                }
                else // scores initial annotation load
                {
                    // Fallback when the parent is unknown: it asks the store for the current
                    // layer's annotations, which requires SetCurrentLayer to have run. The result
                    // is not kept in _annotation.
                    var dto = await _bookmarkManager.InitAnnotationsAndStore(_currentLayer.Id);

                    if (dto is { MetaData: { } } && dto.MetaData.ContainsKey(elem.ParentId))
                    {
                        // This branch passes the whole layer DTO to the store, not a DTO built for
                        // the single element.
                        if (await _bookmarkManager.AddToCacheAndStore(elem.ParentId, dto))
                        {
                            if (_annotationsCache.Get(elem.ParentId) is List<DrawElement> filteredList)
                            {
                                filteredList.Add(drawElement);
                            }
                            else
                            {
                                _annotationsCache.Set(elem.ParentId, new List<DrawElement> { elem });
                            }
                        }
                    }
                }
            }

            await AddAsync(drawElement);
        }

        /// <summary>
        /// Returns at once for the layer already current. Being async void, the caller gets control
        /// back before _annotation is loaded, so Adds made in between still see the previous
        /// layer's value.
        /// </summary>
        internal async void SetCurrentLayer(string layerId)
        {
            if (_currentLayer?.Id == layerId) return;


            _currentLayer = new Layer(layerId) { Id = layerId };

            // New elements go to the drawing layer of this id, made when the layer has none yet.
            foreach (var layer in Layers)
                layer.IsCurrent = layer.Id == layerId;
            // Example: with layers "a" and "b", choosing "c" adds a DrawingLayer("c", 2) marked
            // current and leaves both others not current.
            if (Layers.All(layer => layer.Id != layerId))
                Layers.Add(new DrawingLayer(layerId, Layers.Count) { IsCurrent = true });

            // A cached layer is wrapped under the single MetaData key "0", so afterwards the store
            // path of Add and Remove applies only to elements whose ParentId is "0".
            if (_annotationsCache.Get(_currentLayer.Id) is { } annotations)
            {
                _annotation = new InstrumentAnnotationDto { MetaData = { { "0", annotations } } };
            }
            else
            {
                if (_bookmarkManager is not null)
                {
                    // Runs on the thread pool. _annotation is assigned after the await returns and
                    // may be null if the store returns null.
                    _annotation = await Task.Run(async () => await _bookmarkManager.InitAnnotationsAndStore(_currentLayer.Id));
                }
            }
        }

        /// <summary>
        /// Deletes every stored entry and then adds the current settings, so when saves do not
        /// overlap the store holds only the latest settings for LoadPenSetting.
        /// </summary>
        private async void SavePenSetting()
        {
            var penSettings = await Mvx
                .IoCProvider
                .Resolve<IDataStore<PenSettingsDto>>()
                .GetItemsAsync();

            if (penSettings.Any())
            {
                await Mvx
                    .IoCProvider
                    .Resolve<IDataStore<PenSettingsDto>>()
                    .DeleteAllCompletely();
            }

            await Mvx
                .IoCProvider
                .Resolve<IDataStore<PenSettingsDto>>()
                .AddOrUpdateItemAsync(_penSettings);

            LoadedPenSetting?.Invoke(this, null);
        }

        /// <summary>
        /// Takes the entry with the latest UpdatedAt and casts its stored integer to LayoutMode.
        /// With an empty store the selection is left unchanged.
        /// </summary>
        private async Task LoadPageLayoutMenuAsync()
        {
            var settings = (await _layoutSettingsDataStore.GetItemsAsync()).OrderByDescending(x => x.UpdatedAt);

            if (settings.FirstOrDefault() is { } current)
            {
                SelectedLayoutMode = (LayoutMode)current.LayoutMode;
            }
        }

        /// <summary>
        /// Creates a text element only when _inputText is set and the box holds text. The factory's
        /// text state and the box are reset in every case.
        /// </summary>
        private void HideTextBox()
        {
            TextBoxIsVisible = false;
            if (_inputText != null)
            {
                if (!string.IsNullOrEmpty(_textBoxInputText))
                {
                    // Goes through Add, so the new text element follows the same store-then-cache
                    // rules as drawn elements.
                    Add(_drawElementFactory.CreateTextElement(_textBoxInputText, _inputText, _selectedPenSKColour,
                        _selectedTextSize, _selectedAlpha));
                }
            }

            _drawElementFactory.ResetText();
            TextBoxInputText = string.Empty;
        }

        /// <summary>
        /// Shows the service's icon when the preset view model offers that dynamic type, otherwise
        /// the generic preset icon. It needs _presetSymbolsViewModel to be set before the event
        /// fires.
        /// </summary>
        private void SelectedSymbolTypeChangedHandler(object sender, DynamicSymbolType dynamicSymbolType)
        {
            SelectedDynamicIcon = _presetSymbolsViewModel.Dynamic.Any(x => x.Type == dynamicSymbolType)
                ? _dynamicSymbolsService.Symbols[dynamicSymbolType].IconPath
                : FileNameConstants.PresetIconPath;
        }

        private void SetPenSizeAndColorOpacity()
        {
            // While the settings are in highlighter mode both buttons are enabled for every tool.
            // Example: switching from highlighter to eraser leaves them at 1 because this check
            // sees the old settings.
            if (_penSettings.IsHighlighterMode)
            {
                PenSizeOpacity = EnabledPaletteButtonOpacity;
                PenColorOpacity = EnabledPaletteButtonOpacity;
            }
            else
            {
                PenSizeOpacity = IsPenSizePickerAvailable
                    ? EnabledPaletteButtonOpacity
                    : DisabledPaletteButtonOpacity;

                PenColorOpacity = IsColorPickerAvailable
                    ? EnabledPaletteButtonOpacity
                    : DisabledPaletteButtonOpacity;
            }
        }

        /// <summary>
        /// The annotations kept in memory: at most this many bytes, each page for this long after
        /// it was last asked for.
        /// </summary>
        private const long AnnotationsCacheByteSize = 64 * 1024 * 1024;
        private static readonly TimeSpan AnnotationsCacheReleaseAfter = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Changes only the bindable flag; callers update the dynamic view model's IsVisible
        /// themselves.
        /// </summary>
        private void SetDynamicSymbolsBackgroundVisibility(bool isVisible)
        {
            IsDynamicSymbolsBackgroundVisible = isVisible;
        }

        /// <summary>
        /// Keeps the dialog flag and the child view model's own IsVisible in step; the child may
        /// still be null.
        /// </summary>
        private void SetPresetSymbolsDialogVisibility(bool isVisible)
        {
            IsPresetSymbolsDialogVisible = isVisible;
            if (_presetSymbolsViewModel != null)
                _presetSymbolsViewModel.IsVisible = isVisible;
        }

        private void SetPageLayoutMenuVisibility(bool isVisible)
        {
            PageLayoutMenuIsVisible = isVisible;
        }

        /// <summary>
        /// Shows or hides the tooltip of the selected tool, next to its button when one is given.
        /// </summary>
        private void ToggleTooltipVisibility(bool isVisible, View button)
        {
            IsHelpVisible = isVisible;
        }

        /// <summary>
        /// The selected tool becomes the one the palette shows; listeners are told.
        /// </summary>
        private void SetToolSelected(PenSelection penSelection)
        {
            SetHighlightedIconStatus(penSelection);
            SetPageLayoutMenuVisibility(false);
            // Listeners are told last, so they see the updated icon flags and a closed layout
            // menu.
            PenSelectionChanged?.Invoke(this, penSelection);
        }

        private PenSettingsDto CreateDefaultPenSetting()
        {
            // Normal pen: SrcOver blending, fully opaque.
            return CreatePenSetting(PenMode.Default, SKBlendMode.SrcOver, OpaqueAlpha);
        }

        /// <summary>
        /// The highlighter draws half-transparent, multiplying with the score.
        /// </summary>
        private PenSettingsDto CreateHighLighterSettings()
        {
            return CreatePenSetting(PenMode.Highlighter, SKBlendMode.Multiply, OpaqueAlpha / 2);
        }

        /// <summary>
        /// Text draws like the pen, with SrcOver blending and alpha 255.
        /// </summary>
        private PenSettingsDto CreateTextSetting()
        {
            return CreatePenSetting(PenMode.Text, SKBlendMode.SrcOver, OpaqueAlpha);
        }

        /// <summary>
        /// Besides building the DTO it sets SelectedBlendMode and SelectedAlpha. The given blend
        /// mode goes only into the field of its own mode; the other fields get SrcOver, Multiply or
        /// Clear.
        /// </summary>
        private PenSettingsDto CreatePenSetting(PenMode penMode, SKBlendMode blendMode, int alpha)
        {
            SelectedBlendMode = blendMode;
            SelectedAlpha = (byte)alpha;
            // Example: a size of 0 or less becomes 12; any positive size is kept.
            if (SelectedPenSize <= 0)
                SelectedPenSize = PenSizeDefault;
            // SKColor.Empty has all four channels at 0, so a fully transparent black colour is
            // also replaced by the default.
            if (_selectedPenSKColour == SKColor.Empty)
                _selectedPenSKColour = SKColor.Parse(PenColourDefault);
            return new PenSettingsDto
            {
                Id = Guid.NewGuid().ToString(),
                SelectedPenId = (int)_penSelected,
                Color = _selectedPenSKColour.ToString(),
                StrokeWidth = SelectedPenSize,
                Alpha = (byte)alpha,
                CurrentPenMode = penMode,
                PenBlendMode = penMode == PenMode.Default ? blendMode : SKBlendMode.SrcOver,
                HighlighterBlendMode = penMode == PenMode.Highlighter ? blendMode : SKBlendMode.Multiply,
                TextBlendMode = penMode == PenMode.Text ? blendMode : SKBlendMode.SrcOver,
                EraserBlendMode = SKBlendMode.Clear,
                EraserSelectedSize = PenSizeDefault
            };
        }

        /// <summary>
        /// The page layouts offered by the layout menu.
        /// </summary>
        private ReadOnlyCollection<PageLayoutMenuItem> GetPageLayoutMenuItems()
        {
            // Only LayoutMode members marked with DescriptionAttribute are offered, in
            // Enum.GetValues order. For a member named Xy the icons would be "layout_xy_active"
            // and "layout_xy", and each item calls ChangeLayoutModeAsync.
            return new ReadOnlyCollection<PageLayoutMenuItem>(Enum.GetValues(typeof(LayoutMode)).Cast<LayoutMode>()
                .Where(mode => typeof(LayoutMode).GetField(mode.ToString()).IsDefined(typeof(System.ComponentModel.DescriptionAttribute), false))
                .Select(mode => new PageLayoutMenuItem(mode, $"layout_{mode.ToString().ToLowerInvariant()}_active", $"layout_{mode.ToString().ToLowerInvariant()}", ChangeLayoutModeAsync))
                .ToList());
        }

        /// <summary>
        /// The chosen layout becomes the selected one, is kept for the next score and is handed to
        /// the page.
        /// </summary>
        private async Task<bool> ChangeLayoutModeAsync(LayoutMode layoutMode)
        {
            SelectedLayoutMode = layoutMode;
            // Exactly one menu item ends up selected: the one for the chosen mode.
            foreach (var item in PageLayoutMenuItems)
                item.IsSelected = item.LayoutMode == layoutMode;
            // Every write uses the same fixed Id and a UTC timestamp; LoadPageLayoutMenuAsync
            // picks the newest by UpdatedAt.
            await _layoutSettingsDataStore.AddOrUpdateItemAsync(new LayoutModeSettings { Id = nameof(LayoutModeSettings), LayoutMode = (int)layoutMode, UpdatedAt = DateTime.UtcNow });
            LayoutModeChanged?.Invoke(this, layoutMode);
            SetPageLayoutMenuVisibility(false);
            // Always reports success once the store write has finished.
            return true;
        }

        /// <summary>
        /// The menus follow the symbol services: the dynamic symbol icon follows the selected
        /// symbol.
        /// </summary>
        private void AssignCommands()
        {
            _dynamicSymbolsService.SelectedSymbolTypeChanged += SelectedSymbolTypeChangedHandler;
        }

        /// <summary>
        /// Does nothing until the page has a measured size of at least one unit on both sides.
        /// Opening needs a non-null button to position the flyout.
        /// </summary>
        public void TogglePageLayoutMenuVisibility(View button)
        {
            if (EnvironmentInfoStore.PageSize.Width < 1 || EnvironmentInfoStore.PageSize.Height < 1) return;

            if (_pageLayoutMenuIsVisible)
            {
                PageLayoutMenuIsVisible = false;
            }
            else
            {
                // Example: MaxSize 1000 gives a margin of 37.2453; a button at X 900 with width 40
                // gives floor(1000 − 900 − 20) − 37.2453 = 42.7547.
                var marginRelativeToScreenWidth = (float)(0.0372453 * _screenInfo.MaxSize);
                var rightMarginToButtonCenter = Math.Floor(_screenInfo.MaxSize - button.X - (button.Width / 2)) - marginRelativeToScreenWidth;

                // The constraint is evaluated against the parent. With a parent 1000 wide and the
                // numbers above, the flyout sits at 500 − 42.7547 = 457.2453.
                PageLayoutFlyoutMenuPosition = Constraint.RelativeToParent(f => (f.Width / 2) - rightMarginToButtonCenter);

                PageLayoutMenuIsVisible = true;

                // Opening the menu always hides the tool tooltip.
                ToggleTooltipVisibility(false, null);
            }
        }
    }
}
