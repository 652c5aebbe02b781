using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ApiClient;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Holds no fields or parameters, so every instance starts out the same.
    /// </summary>
    public class ServiceTrackingFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServiceTrackingFactory()
        {
        }
    }
}
