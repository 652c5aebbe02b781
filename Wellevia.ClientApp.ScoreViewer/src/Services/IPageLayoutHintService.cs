/*
 * Events ask the view to show a suggestion model or to hide it. The calls show a success hint for
 * a layout mode, schedule an orientation suggestion and close the active hint.
 */
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public interface IPageLayoutHintService {
        event EventHandler<SuggestionModel> SuggestionShowRequested;
        event EventHandler SuggestionHideRequested;
        
        Task ShowSuccessHint(LayoutMode layoutMode);
        void ScheduleOrientationSuggestion(LayoutMode layoutMode);
        Task CloseActiveHint();
    }
}
