/*
 * Holds one shared navigation object, created on first read of Instance; the private constructor
 * prevents any other instances.
 */
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class NavigationHost
    {
        private static NavigationHost instance;
        private IClosableViewModel _closableViewModel;

        private NavigationHost()
        {
        }

        /// <summary>
        /// The first read creates and stores the instance, and later reads return it.
        /// </summary>
        public static NavigationHost Instance => instance ?? (instance = new NavigationHost());

        public void Init(IClosableViewModel closableViewModel)
        {
        }
    }
}
