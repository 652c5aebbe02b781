/*
 * Exposes the app's version and build as two separate read-only strings.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IAppVersion
    {
        string Version { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        string Build { [MethodImpl(MethodImplOptions.NoInlining)]get; }
    }
}
