/*
 * Wraps a StoreResult outcome for the store-offline flow, derives IsError from it and can carry
 * the exception behind a failure.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class StoreOfflineResult
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly StoreResult _storeResult;

        /// <summary>
        /// True only when Result equals StoreResult.Error; any other value, such as Success, reads
        /// as no error.
        /// </summary>
        public bool IsError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Result == StoreResult.Error; }
        }

        public StoreResult Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _storeResult; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StoreOfflineResult(StoreResult storeResult)
        {
            _storeResult = storeResult;
        }

        /// <summary>
        /// Only a stored result counts as success.
        /// </summary>
        public StoreOfflineResult(DataStoreResult dataStoreResult, int itemCount, OfflineContentStatus offlineContentStatus)
            : this(dataStoreResult == DataStoreResult.Success ? StoreResult.Success : StoreResult.Error)
        {
        }

        /// <summary>
        /// What went wrong, when known.
        /// </summary>
        public System.Exception Exception { get; private set; }

        public static StoreOfflineResult Failed(System.Exception ex)
        {
            // Exception has a private setter, so this factory is the only way to attach one; the
            // constructors leave it null.
            return new StoreOfflineResult(StoreResult.Error) { Exception = ex };
        }
    }
}
