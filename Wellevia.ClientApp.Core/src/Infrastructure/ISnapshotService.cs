/*
 * Screenshot contract. TakeScreenshot captures asynchronously, GetLastScreenshot returns the last
 * capture typed as a reference type the caller picks, and DisposeLastScreenshot releases it.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface ISnapshotService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task TakeScreenshot();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DisposeLastScreenshot();

        [MethodImpl(MethodImplOptions.NoInlining)]
        T GetLastScreenshot<T>() where T : class;
    }
}
