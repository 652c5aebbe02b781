using System.Runtime.CompilerServices;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Wraps a store result so callers can check for errors without touching the status themselves.
    /// </summary>
    public class StoreOfflineResult
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly StoreResult _storeResult;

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
    }
}
