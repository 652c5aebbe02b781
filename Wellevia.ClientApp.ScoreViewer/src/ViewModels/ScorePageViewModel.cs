using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Logging;
using Plugin.Settings;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Tools;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The score page's state: the annotation palette (AnnotationViewModel) and its symbol panels,
    /// the pen, the autoplay of the navigator, the page's mode and layout, and the overlay options.
    /// </summary>
    public class ScorePageViewModel : BaseViewModel, Wellevia.ClientApp.Core.ViewModels.IScorePageBindingContext
    {
        private bool _isLoading;
        private bool _autoplayStatus;
        private bool _navigationLabelsVisible;
        private bool _navigationAreasVisible;
        private bool _hasNavBarOffset;
        private bool _isScorePageVisible = true;
        private LayoutMode _layoutMode = LayoutMode.Fit;

        /// <summary>
        /// The palette's view model and its symbol panels come from the app's services.
        /// </summary>
        public ScorePageViewModel()
        {
            AnnotationViewModel = (AnnotationXamarinViewModel)Mvx.IoCProvider.IoCConstruct(typeof(AnnotationXamarinViewModel));
            AnnotationViewModel.PresetSymbolsViewModel = (PresetSymbolsViewModel)Mvx.IoCProvider.IoCConstruct(typeof(PresetSymbolsViewModel));
            AnnotationViewModel.DynamicSymbolsViewModel = (DynamicSymbolsViewModel)Mvx.IoCProvider.IoCConstruct(typeof(DynamicSymbolsViewModel));

            PenSizeSelections = new PenSizeSelections(new[]
            {
                new PenSizeSelection(2, 16, 0.002),
                new PenSizeSelection(4, 24, 0.004),
                new PenSizeSelection(8, 32, 0.008),
                new PenSizeSelection(12, 48, 0.012)
            });
            Penset = new Penset(PenSizeSelections);
            ModeManager = new ScorePageModeManager();
            OverlayOptionsViewModel = new OverlayOptionsViewModel(CrossSettings.Current);
            PreferredDataStorage = new PreferredDataStorage();

            AutoPlayAdvanceCommand = new Command(() => AutoplayStatus = !AutoplayStatus);
            ResetAutoPlayCommand = new Command(() => AutoplayStatus = false);
            AutoPlayAdvanceSettingsCommand = new Command(() => AutoplayStatus = false);
            AutoPlayAdvanceShareCommand = new Command(() => AutoplayStatus = false);
            AutoPlayAdvanceDurationCommand = new Command<object>(duration => AutoPlayDuration = Convert.ToDouble(duration ?? AutoPlayDuration));
            AutoPlayAdvanceCountInActivatedCommand = new Command<object>(countIn => AutoPlayCountIn = Convert.ToBoolean(countIn ?? false));
            AutoPlayAdvanceJumpRepeatCommand = new Command<object>(jump => JumpRepeat = Convert.ToBoolean(jump ?? false));
            AutoPlayAdvancePageTurningEffectCommand = new Command<object>(effect => AutoPlayPageTurningEffect = Convert.ToBoolean(effect ?? false));
        }

        /// <summary>
        /// The annotation palette: its tools, colours and sizes, and the layers of the score.
        /// </summary>
        public AnnotationXamarinViewModel AnnotationViewModel { get; }

        /// <summary>
        /// The annotation layer of the page, which the page makes.
        /// </summary>
        public AnnotationCanvas AnnotationCanvas { get; set; }

        /// <summary>
        /// The tool of the palette in use.
        /// </summary>
        public ITool Tool => AnnotationCanvas?.CurrentTool;

        public Penset Penset { get; }

        public PenSizeSelections PenSizeSelections { get; }

        public ScorePageModeManager ModeManager { get; }

        public OverlayOptionsViewModel OverlayOptionsViewModel { get; private set; }

        public PreferredDataStorage PreferredDataStorage { get; }

        /// <summary>
        /// The movement of the work the score belongs to.
        /// </summary>
        public int MovementNumber { get; set; }

        public global::KdaViewer.Orientation CurrentOrientation { get; set; }

        /// <summary>
        /// Whether the page shows the whole score for navigating (annotations only from there).
        /// </summary>
        public bool FullNavigationMode { get; set; }

        public LayoutMode LayoutMode
        {
            get => _layoutMode;
            set => SetProperty(ref _layoutMode, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsScorePageVisible
        {
            get => _isScorePageVisible;
            set => SetProperty(ref _isScorePageVisible, value);
        }

        public bool HasNavBarOffset
        {
            get => _hasNavBarOffset;
            set => SetProperty(ref _hasNavBarOffset, value);
        }

        public bool NavigationLabelsVisible
        {
            get => _navigationLabelsVisible;
            set => SetProperty(ref _navigationLabelsVisible, value);
        }

        public bool NavigationAreasVisible
        {
            get => _navigationAreasVisible;
            set => SetProperty(ref _navigationAreasVisible, value);
        }

        #region Autoplay

        /// <summary>
        /// Raised with the new status when autoplay starts or stops.
        /// </summary>
        public event EventHandler<bool> AutoplayStatusChanged;

        /// <summary>
        /// Raised when autoplay is to turn one page now.
        /// </summary>
        public event EventHandler OneTimeAutoPlayRequested;

        public bool AutoplayStatus
        {
            get => _autoplayStatus;
            set
            {
                if (!SetProperty(ref _autoplayStatus, value))
                    return;
                AutoplayStatusChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Whether autoplay follows the repeats back, how long it waits on a page (seconds),
        /// whether it counts in, and whether it turns pages with an effect.
        /// </summary>
        public bool JumpRepeat { get; set; }

        public double AutoPlayDuration { get; set; } = 30;

        public bool AutoPlayCountIn { get; set; }

        public bool AutoPlayPageTurningEffect { get; set; }

        public ICommand AutoPlayAdvanceCommand { get; }
        public ICommand AutoPlayAdvanceSettingsCommand { get; }
        public ICommand AutoPlayAdvanceShareCommand { get; }
        public ICommand AutoPlayAdvanceDurationCommand { get; }
        public ICommand AutoPlayAdvanceCountInActivatedCommand { get; }
        public ICommand AutoPlayAdvanceJumpRepeatCommand { get; }
        public ICommand AutoPlayAdvancePageTurningEffectCommand { get; }
        public ICommand ResetAutoPlayCommand { get; }

        /// <summary>
        /// Autoplay turns one page now.
        /// </summary>
        public void RunOneTimeAutoPlayCommand()
        {
            OneTimeAutoPlayRequested?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Smart pen and capture

        /// <summary>
        /// The smart pen the strokes come from. A smart pen is a device this host has none of:
        /// the pen given is only kept.
        /// </summary>
        public object SmartPen { get; private set; }

        public Task InitializeSmartPenAsync(object smartPen)
        {
            SmartPen = smartPen;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The window with the score may be captured where the user's profile allows screen
        /// capture; otherwise it stays blocked.
        /// </summary>
        public void EnableCapture()
        {
            _ = EnableCaptureAsync();
        }

        public void DisableCapture()
        {
            if (Mvx.IoCProvider.TryResolve(out ICaptureBlocker blocker))
                blocker.BlockCapture();
        }

        private async Task EnableCaptureAsync()
        {
            if (!Mvx.IoCProvider.TryResolve(out ICaptureBlocker blocker))
                return;
            if (await Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.IUserProfileManager>().CheckScreenCaptureAllowed())
                blocker.AllowCapture();
            else
                blocker.BlockCapture();
        }

        #endregion

        /// <summary>
        /// The page shows again: the palette takes the stored pen settings.
        /// </summary>
        public void OnRestore(bool isNavigationMode)
        {
            AnnotationViewModel.IsNavigationMode = isNavigationMode;
            AnnotationViewModel.LoadPenSetting();
        }

        /// <summary>
        /// The page is left for another score: autoplay stops and the annotations are stored.
        /// </summary>
        public void OnSwitched()
        {
            AutoplayStatus = false;
            PersistAnnotations();
        }

        /// <summary>
        /// The page is covered: autoplay stops and the annotations are stored.
        /// </summary>
        public void OnPause()
        {
            AutoplayStatus = false;
            PersistAnnotations();
        }

        /// <summary>
        /// The overlay options start again from the app's settings.
        /// </summary>
        public void ResetOverlayOptionsViewModel()
        {
            OverlayOptionsViewModel = new OverlayOptionsViewModel(CrossSettings.Current);
            OnPropertyChanged(nameof(OverlayOptionsViewModel));
        }

        private void PersistAnnotations()
        {
            var persistence = AnnotationCanvas?.PersistChanges();
            persistence?.ContinueWith(task => Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<ScorePageViewModel>().Error(task.Exception, "Storing the annotations failed"),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
