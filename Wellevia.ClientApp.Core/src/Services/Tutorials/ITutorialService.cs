/*
 * Tutorial bookkeeping per app area: it loads an area's tutorials, marks one as viewed, and tells
 * which are available or not yet viewed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services.Tutorials
{
    public interface ITutorialService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetViewed(TutorialModel tutorial, TutorialArea tutorialArea);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<TutorialAreaModel> GetTutorialsByAreaAsync(TutorialArea tutorialArea, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The caller supplies the list of tutorials, so the check runs against whatever list it is
        /// given, together with the area.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsAvailableUnviewedTutorialForArea(List<TutorialModel> tutorials, TutorialArea tutorialArea);

        /// <summary>
        /// Synchronous, and it returns preferences rather than tutorial models.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        List<TutorialPreference> GetAvailableTutorialForArea(TutorialArea tutorialArea);
    }
}
