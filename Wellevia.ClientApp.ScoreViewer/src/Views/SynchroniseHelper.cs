using Wellevia.ClientApp.ScoreViewer.Services.Repositories;

namespace Wellevia.ClientApp.Core.Helpers
{
    /// <summary>
    /// The synchronisation of the score viewer's annotations.
    /// </summary>
    public static class SynchroniseHelper
    {
        public static Synchroniser Synchroniser { get; } = new Synchroniser();
    }
}
