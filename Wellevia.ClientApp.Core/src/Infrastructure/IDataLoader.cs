/*
 * LoadData runs a DataLoadDelegate through the loader. IsRequesting and ShouldContinueRequests
 * expose its state, and Reset and CancelRequest clear it or cancel a request.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Each load step reports through DataLoaderResult whether later requests may run
    /// (AllowNextRequests) or loading should stop (StopLoading).
    /// </summary>
    public delegate Task<DataLoaderResult> DataLoadDelegate();
    public enum DataLoaderResult
    {
        AllowNextRequests,
        StopLoading
    }

    public interface IDataLoader
    {   
        bool ShouldContinueRequests { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        bool IsRequesting { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task LoadData(DataLoadDelegate loadAction);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Reset();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelRequest(CancellationTokenSource cts); 
    }
}
