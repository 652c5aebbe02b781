using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Logging;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class DiskSpaceService : IDiskSpaceService
    {
        /// <summary>
        /// 200 * 1024 * 1024 = 209,715,200 bytes (200 MiB).
        /// </summary>
        private const long MinimumRequiredDiskSpace = 200 * 1024 * 1024;
    }
}
