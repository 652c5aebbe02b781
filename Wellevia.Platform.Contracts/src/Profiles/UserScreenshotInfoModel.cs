/*
 * Summarizes a user's screenshots as a total count, the latest date and a sync flag.
 */
using System;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class UserScreenshotInfoModel
    {
        public int TotalScreenshotsCount { get; set; }

        public DateTime LastScreenshotDate { get; set; }

        public bool IsSynced { get; set; }
    }
}
