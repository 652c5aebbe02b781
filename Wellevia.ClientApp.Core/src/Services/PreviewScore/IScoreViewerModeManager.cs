/*
 * Sets the score viewer's mode asynchronously from a navigation link together with the viewer's
 * settings.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    public interface IScoreViewerModeManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task SetMode(NavLink navLink, KdaSettings kdaSettings);
    }
}
