/*
 * Read-only diagnostic values for Android billing: a Google Play version code, an availability
 * code, whether the issue is user-resolvable, and the current activity name.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IAndroidBillingDiagnosticInfo {
        long GooglePlayVersionCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        int GooglePlayAvailabilityCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        bool IsUserResolvableIssue { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string CurrentActivityName { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
