using Wellevia.ClientApp.ScoreViewer.Drawers;
using Wellevia.ClientApp.ScoreViewer.Drawers.DrawElements;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Infrastructure.Services;
using Wellevia.ClientApp.ScoreViewer.Render;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    /// <summary>
    /// Keeps the view state and screen information passed in, for building draw elements.
    /// </summary>
    public class DrawElementFactory : IDrawElementFactory
    {
        private readonly IKdaViewState _kdaViewState;
        private readonly IScreenInfo _screenInfo;

        public DrawElementFactory(IKdaViewState kdaViewState, IScreenInfo screenInfo)
        {
            _kdaViewState = kdaViewState;
            _screenInfo = screenInfo;
        }
    }
}
