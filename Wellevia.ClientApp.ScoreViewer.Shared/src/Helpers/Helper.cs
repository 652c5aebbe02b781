using System.IO;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Helpers
{
    public static class Helper
    {
        /// <summary>
        /// The score disk cache file in the current user's data folder.
        /// </summary>
        public static string ScoreDatabasePath
            => Path.Combine(Mvx.IoCProvider.Resolve<IDataFolder>().GetDataPath(),
                KdaDiskCacheLocationHelper.DatabaseName + KdaDiskCacheLocationHelper.DatabaseExtension);
    }
}
