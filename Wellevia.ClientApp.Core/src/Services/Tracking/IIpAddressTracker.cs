/*
 * Holds the client's IP information, fed asynchronously from HTTP responses through Track and read
 * back through CurrentIpInfo.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services.Tracking
{
    public interface IIpAddressTracker
    {
        ClientIpInfo CurrentIpInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Track(HttpResponseMessage response);
    }
}
