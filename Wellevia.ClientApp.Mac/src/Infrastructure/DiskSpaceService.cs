using System;
using System.IO;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class DiskSpaceService : IDiskSpaceService
    {
        /// <summary>
        /// 200 * 1024 * 1024 = 209,715,200 bytes (200 MiB).
        /// </summary>
        private const long MinimumRequiredDiskSpace = 200 * 1024 * 1024;

        /// <summary>
        /// Enough when the free space holds the bytes to save and never less than the minimum.
        /// </summary>
        public bool IsEnoughDiskSpace(long bytesToSave = 200L * 1024 * 1024)
            => GetFreeDiskSpaceInBytes() >= Math.Max(bytesToSave, MinimumRequiredDiskSpace);

        /// <summary>
        /// Free space of the disk that holds the app's data.
        /// </summary>
        public long GetFreeDiskSpaceInBytes()
        {
            Directory.CreateDirectory(EnvHelper.AppDataPath);
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(EnvHelper.AppDataPath))).AvailableFreeSpace;
        }
    }
}
