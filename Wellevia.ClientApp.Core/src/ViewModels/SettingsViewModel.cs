/*
 * Settings screen for the score viewer's fit-to-width options: a scroll speed slider and a slider
 * for the page section ratio. Both values are read from IUserSettingsService once in the
 * constructor and kept in fields while the user edits. Nothing is written back until
 * ViewDisappearing, and then only if a slider setter has run. Labels are read from resources and
 * the app version from the IoC container, once per instance.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.Shared;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class SettingsViewModel : AppViewModel
    {
        readonly IUserSettingsService _settingsService;

        /// <summary>
        /// These two values set the speed slider's range and also the clamp limits its setter
        /// applies.
        /// </summary>
        const double FullWidthScoreScrollSpeedSliderLeftStep = 0.1;
        const double FullWidthScoreScrollSpeedSliderRightStep = 1.0;

        /// <summary>
        /// Step size used on leaving the screen to decide whether the ratio changed enough to be
        /// saved.
        /// </summary>
        const double FullWidthScoreMeaninglesPageTurnSliderStep = 0.05;
        const double FullWidthScoreMeaninglesPageTurnMinValue = 0.1;
        const double FullWidthScoreMeaninglesPageTurnMaxValue = 0.4;

        /// <summary>
        /// Set to true by either slider setter and checked in ViewDisappearing.
        /// </summary>
        bool _hasUnsavedChanges;

        public SettingsViewModel(IMvxNavigationService navigationService,
                                 IUserSettingsService settingsService)
            : base(navigationService)
        {
            _settingsService = settingsService;
            // Fields are set directly instead of through the setters, so loading the stored values
            // doesn't count as a change.
            _fullWidthScoreScrollSpeedSliderCurrentValue = _settingsService.FullWidthScoreScrollSpeedMultiplier;
            _meaninglessPageTurnSliderCurrentValue = _settingsService.MeaninglessPageSectionRatio;
        }

        public string ScoreViewerSectionLabel { get; } = AppResource.Settings_Section_ScoreViewer;

        public string ScrollSpeedForFullWidthLabel { get; } = AppResource.Settings_ScrollSpeedForFitToWidth;

        public string[] ScrollSpeedForFullWidthValueLabels { get; } =
        {
            AppResource.Settings_Slow,
            AppResource.Settings_Fast
        };

        public string IgnorePageSectionsLabel { get; } = AppResource.Settings_AvoidSectionsForFitToWidth;

        public string[] IgnorePageSectionsVlueLabels { get; } =
        {
            AppResource.Settings_Short,
            AppResource.Settings_Long
        };

        public double FullWidthScoreScrollSpeedSliderMinValue { get; } = FullWidthScoreScrollSpeedSliderLeftStep;
        public double FullWidthScoreScrollSpeedSliderMaxValue { get; } = FullWidthScoreScrollSpeedSliderRightStep;

        public double FullWidthScoreMeaninglessPageTurnSliderMinValue { get; } = FullWidthScoreMeaninglesPageTurnMinValue;
        public double FullWidthScoreMeaninglessPageTurnSliderMaxValue { get; } = FullWidthScoreMeaninglesPageTurnMaxValue;

        double _fullWidthScoreScrollSpeedSliderCurrentValue;
        public double FullWidthScoreScrollSpeedSliderCurrentValue
        {
            get => _fullWidthScoreScrollSpeedSliderCurrentValue;
            set
            {
                // Any set counts as a change, even one that repeats the current value or gets
                // clamped.
                _hasUnsavedChanges = true;

                // Clamps to [0.1, 1.0]: for example 1.5 becomes 1.0, 0.05 becomes 0.1, and 0.5 is
                // kept.
                value = (value < FullWidthScoreScrollSpeedSliderLeftStep) ? FullWidthScoreScrollSpeedSliderLeftStep
                    : (value > FullWidthScoreScrollSpeedSliderRightStep) ? FullWidthScoreScrollSpeedSliderRightStep :
                    value;

                _fullWidthScoreScrollSpeedSliderCurrentValue = value;
            }
        }

        double _meaninglessPageTurnSliderCurrentValue;
        public double MeaninglessPageTurnSliderCurrentValue
        {
            get => _meaninglessPageTurnSliderCurrentValue;
            set
            {
                // A chosen step is a change, as the speed's is.
                _hasUnsavedChanges = true;
                // Stored as given, with no clamping here; the range reaches the view only through
                // the Min and Max properties.
                _meaninglessPageTurnSliderCurrentValue = value;
            }
        }

        /// <summary>
        /// Resolved once, when the instance is created.
        /// </summary>
        public string AppVersionLabel { get; } = Mvx.IoCProvider.Resolve<Infrastructure.IAppVersion>().Version;

        public override void ViewDisappearing()
        {
            if (_hasUnsavedChanges)
            {
                // The speed is written whenever either slider changed, even if only the ratio
                // slider moved.
                _settingsService.FullWidthScoreScrollSpeedMultiplier = _fullWidthScoreScrollSpeedSliderCurrentValue;
            }

            // Both ratios are cut down to whole 0.05 steps before comparing. For example, with
            // 0.22 stored, 0.23 gives 4 against 4 and isn't saved, while 0.27 gives 5 and is
            // saved.
            if (_hasUnsavedChanges &&
                (int)(_meaninglessPageTurnSliderCurrentValue / FullWidthScoreMeaninglesPageTurnSliderStep) !=
                 (int)(_settingsService.MeaninglessPageSectionRatio / FullWidthScoreMeaninglesPageTurnSliderStep)
                )
            {
                _settingsService.MeaninglessPageSectionRatio = _meaninglessPageTurnSliderCurrentValue;
            }
        }
    }
}
