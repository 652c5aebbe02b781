/*
 * Holds one process-wide list of navigation areas, which Set replaces whole and readers see
 * through Containers.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Services.HotSpots
{
    /// <summary>
    /// The navigation areas of the score view.
    /// </summary>
    public class NavigationAreaContainer
    {
        private readonly List<NavigationArea> _containers = new List<NavigationArea>();

        public static NavigationAreaContainer Singleton { get; } = new NavigationAreaContainer();

        public IReadOnlyList<NavigationArea> Containers => _containers;

        public void Set(IEnumerable<NavigationArea> areas)
        {
            // Clearing first means a new set replaces the old one rather than extending it;
            // duplicates in the input are kept.
            _containers.Clear();
            _containers.AddRange(areas);
        }
    }
}
