/*
 * Reports free disk space and checks it against a byte count.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IDiskSpaceService
    {
        /// <summary>
        /// The default is 200L * 1024 * 1024 = 209,715,200 bytes; the long literal keeps the
        /// product 64-bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsEnoughDiskSpace(long bytesToSave = 200L * 1024 * 1024);

        [MethodImpl(MethodImplOptions.NoInlining)]
        long GetFreeDiskSpaceInBytes();
    }
}
