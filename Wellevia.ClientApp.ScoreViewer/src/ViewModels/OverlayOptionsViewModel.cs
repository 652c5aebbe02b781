using Plugin.Settings.Abstractions;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The options of the score page's help overlay: whether it offers the hints and the help,
    /// and whether the reaction button was showing when it opened.
    /// </summary>
    public class OverlayOptionsViewModel : BaseViewModel
    {
        private const string ShowHintsKey = "ScoreOverlayShowHints";

        private readonly ISettings _appSettings;
        private bool _helpVisibilityOption;

        public OverlayOptionsViewModel(ISettings appSettings)
        {
            _appSettings = appSettings;
        }

        /// <summary>
        /// Kept in the app's settings, so it holds for the next score.
        /// </summary>
        public bool ShowHintsVisibilityOption
        {
            get => _appSettings?.GetValueOrDefault(ShowHintsKey, false) ?? false;
            set
            {
                _appSettings?.AddOrUpdateValue(ShowHintsKey, value);
                OnPropertyChanged();
            }
        }

        public bool HelpVisibilityOption
        {
            get => _helpVisibilityOption;
            set => SetProperty(ref _helpVisibilityOption, value);
        }

        public bool InstrumentReactionViewIsVisible { get; set; }
    }
}
