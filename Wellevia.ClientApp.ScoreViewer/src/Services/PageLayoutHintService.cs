/*
 * Drives a transient popup over the score viewer by raising show and hide events for the UI to
 * handle. It shows a brief tick with the layout's name when a layout is applied, and a delayed
 * rotate-or-resize suggestion when the chosen layout suits the other orientation better. All three
 * public methods share one cancellation source, and each call cancels the previous one's pending
 * delay, so only the latest request's hide event fires. A cancelled wait ends silently without
 * raising anything.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{

    public class PageLayoutHintService : IPageLayoutHintService
    {
        /// <summary>
        /// Delays in milliseconds: the tick shows for 1.5 s, and a suggestion waits 1.5 s before
        /// showing for 3 s.
        /// </summary>
        private const int _appliedHintShowTime = 1500;
        private const int _suggestionShowDelay = 1500;
        private const int _suggestionShowTime = 3000;
        private const string TickIcon = "Images/white_tick.png";
        private const string TabletIcon = "Images/RotateDevice.png";
        private const string DesktopIcon = "Images/ResizeWindow.png";
        private readonly IScreenInfo _screenInfo;
        /// <summary>
        /// ShowSuccessHint and ScheduleOrientationSuggestion cancel and replace this.
        /// CloseActiveHint only cancels it, leaving the next call to create a fresh one.
        /// </summary>
        private CancellationTokenSource _suggestionCts;
        private System.Collections.Generic.List<Wellevia.ClientApp.ScoreViewer.Enums.LayoutMode> _suggestionEligibleLayoutModes;

        public PageLayoutHintService(IScreenInfo screenInfo)
        {
            _screenInfo = screenInfo;
        }

        public event EventHandler<SuggestionModel> SuggestionShowRequested;
        public event EventHandler SuggestionHideRequested;

        /// <summary>
        /// Shows the tick for an applied layout for a moment; it replaces a pending suggestion.
        /// </summary>
        public async Task ShowSuccessHint(LayoutMode layoutMode)
        {
            _suggestionCts?.Cancel();
            _suggestionCts = new CancellationTokenSource();
            var cancellationToken = _suggestionCts.Token;
            // The title is the enum name as text, so LayoutMode.TwoPages gives "TwoPages".
            SuggestionShowRequested?.Invoke(this, new SuggestionModel(TickIcon) { Title = layoutMode.ToString() });
            try
            {
                await Task.Delay(_appliedHintShowTime, cancellationToken);
                SuggestionHideRequested?.Invoke(this, EventArgs.Empty);
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// Hides the hint or suggestion on screen and drops a pending one.
        /// </summary>
        public Task CloseActiveHint()
        {
            _suggestionCts?.Cancel();
            SuggestionHideRequested?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <summary>
        /// This is async void, so callers cannot await it or observe when the suggestion ends.
        /// </summary>
        public async void ScheduleOrientationSuggestion(LayoutMode layoutMode)
        {
            _suggestionCts?.Cancel();
            _suggestionCts = new CancellationTokenSource();
            // The layouts that get a suggestion: the one-page ones in portrait, the multi-page ones
            // in landscape.
            _suggestionEligibleLayoutModes = new System.Collections.Generic.List<Wellevia.ClientApp.ScoreViewer.Enums.LayoutMode>();
            if (!_screenInfo.IsLandscape)
                _suggestionEligibleLayoutModes = new System.Collections.Generic.List<LayoutMode>() { LayoutMode.Fit, LayoutMode.Fill };
            else
                _suggestionEligibleLayoutModes = new System.Collections.Generic.List<LayoutMode>() { LayoutMode.TwoPages, LayoutMode.Grid };

            var cancellationToken = _suggestionCts.Token;
            try
            {
                // Modes outside the list for the current orientation return at once, with no delay,
                // after requesting a hide of any popup an earlier call may have left showing.
                if (!_suggestionEligibleLayoutModes.Contains(layoutMode))
                {
                    SuggestionHideRequested?.Invoke(this, EventArgs.Empty);
                    return;
                }

                await Task.Delay(_suggestionShowDelay, cancellationToken);

                // The list is a field, so after the delay this checks what the most recent call
                // stored.
                if (_suggestionEligibleLayoutModes.Contains(layoutMode))
                {
                    SuggestionShowRequested?.Invoke(this, new SuggestionModel(this.IconForSuggestionPoppup));

                    await Task.Delay(_suggestionShowTime, cancellationToken);
                    SuggestionHideRequested?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// The icon follows the orientation at the moment of showing, which can differ from when
        /// the list was built. A portrait list (Fit, Fill) gives TabletIcon if the screen is still
        /// portrait and TickIcon if it is now landscape. A landscape list (TwoPages, Grid) gives
        /// TickIcon if the screen is still landscape and DesktopIcon if it is now portrait.
        /// </summary>
        private string IconForSuggestionPoppup
        {
            get
            {
                if (_suggestionEligibleLayoutModes.Contains(Wellevia.ClientApp.ScoreViewer.Enums.LayoutMode.Fit)
                    || _suggestionEligibleLayoutModes.Contains(Wellevia.ClientApp.ScoreViewer.Enums.LayoutMode.Fill))
                {
                    return !_screenInfo.IsLandscape
                         ? TabletIcon
                         : TickIcon;
                }
                else
                {
                    return !_screenInfo.IsLandscape
                         ? DesktopIcon
                         : TickIcon;
                }
            }
        }
    }
}
