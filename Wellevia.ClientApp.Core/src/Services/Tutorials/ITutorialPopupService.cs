/*
 * Tutorial popups per app area: it fetches an area's tutorial model or shows its popup.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services.Tutorials
{
    public interface ITutorialPopupService
    {
        /// <summary>
        /// Showing can be cancelled through the token, which defaults to none when left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task ShowTutorialPopupAsync(TutorialArea currentTutorial, CancellationToken cancellationToken = default(CancellationToken));

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<TutorialAreaModel> GetTutorialAreaAync(TutorialArea currentTutorial);
    }
}
