/*
 * Factory contract whose CreateScope returns an IIoCScope, which the caller must dispose.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IIoCScopeProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        IIoCScope CreateScope();
    }
}
