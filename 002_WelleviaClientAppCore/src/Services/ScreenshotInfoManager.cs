using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Wellevia.Shared.Logging;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Caps and stores per-user screenshot counts; the count map is keyed by a string per user.
    /// </summary>
    public class ScreenshotInfoManager : IScreenshotInfoManager
    {
        #region Fields
        /// <summary>
        /// The file names are public constants, so renaming them leaves any data already stored
        /// under the old names unread.
        /// </summary>
        public const string ScreenshotInfoFilename = @"wellevia.scrinf";
        public const string ScreenshotInfoLimitFilename = @"wellevia.lmt.scrinf";
        /// <summary>
        /// Limit used while no stored limit is known; _currentScreenshotLimit stays null until one
        /// is set.
        /// </summary>
        private const int DefaultScreenshotLimit = 3;

        private int? _currentScreenshotLimit;
        /// <summary>
        /// One semaphore guards _info and the limit so file reads and writes do not interleave.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        private Dictionary<string, UserScreenshotInfoModel> _info;
        private readonly IFileStorage _fileStorage;
        private readonly ICryptoService _cryptoService;
        private readonly IMvxLog _log;
        #endregion

        #region Properties
        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScreenshotInfoManager(IFileStorage fileStorage, ICryptoService cryptoService, IMvxLog log)
        {
        }
        #endregion

        #region IScreenshotInfoManager implementation
        #endregion
    }
}
