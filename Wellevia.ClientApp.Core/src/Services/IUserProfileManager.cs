/*
 * Declares the manager of the local user profile: it exposes the profile and flags derived from
 * it, raises ProfileUpdated, and offers asynchronous operations for profile details, subscription,
 * screenshots, seats, device time and deletion. Init is a separate asynchronous step, and several
 * operations take cancellation tokens.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.DynamicSeats;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IUserProfileManager
    {
        /// <summary>
        /// The event carries plain EventArgs with no data of its own, so listeners have to read
        /// Profile themselves.
        /// </summary>
        event EventHandler<EventArgs> ProfileUpdated;

        LocalUserProfile Profile { get; }

        bool IsRegistered { get; }

        int ScreenshotCount { get; }

        bool IsSeatLimitReached { get; }

        string LastMaintenanceMessageId { get; }

        bool HasValidSubscription();

        bool HasValidPaidSubscription();

        Task Init();

        Task ClearSubscriptionInfo();

        Task AddInstruments(IList<UserInstrumentModel> instruments);

        /// <summary>
        /// UpdateProfile has three overloads (names and description, instruments, recent searches);
        /// only the first two can be cancelled.
        /// </summary>
        Task UpdateProfile(string firstName, string lastName, string description, CancellationToken cancellationToken);

        Task UpdateProfile(IList<UserInstrumentModel> instruments, CancellationToken cancellationToken);

        Task UpdateProfile(IList<string> recentSearches);

        /// <summary>
        /// UpdateTempCoverImage takes a file name and returns an asset link, while UpdateCoverImage
        /// takes only bytes, can be cancelled and returns an asset model.
        /// </summary>
        Task<AssetLink> UpdateTempCoverImage(string filename, byte[] cover);

        Task<AssetModel> UpdateCoverImage(byte[] cover, CancellationToken cancellationToken);

        Task<bool> RegisterProfile(ISignupInfo signupInfo, CancellationToken cancellationToken);

        Task UpdateScreenshotInfo(UserScreenshotInfoModel screenshotInfo);

        Task UpdateMaintenanceMessageId(string messageId);

        /// <summary>
        /// Unlike the screenshot update and checks around it, this read is synchronous.
        /// </summary>
        UserScreenshotInfoModel GetScreenshotInfo();

        Task SaveSubscriptionReceiptLocal(ReceiptModel receipt);

        /// <summary>
        /// Returns a bool and can be cancelled, with no token by default.
        /// </summary>
        Task<bool> RefreshLocal(CancellationToken cancellationToken = default);

        Task DeleteProfile();

        /// <summary>
        /// Both screenshot checks answer with a bool; only this one takes updateInfo, which
        /// defaults to true.
        /// </summary>
        Task<bool> IsScreenshotingAllowed(bool updateInfo = true);

        Task ClearUserData();

        Task<bool> CheckScreenCaptureAllowed();

        Task UpdateExtendableDynamicSession(SeatGroupWithSeatModel sessionModel);

        Task SaveDeviceTime();

        Task<bool> CheckHasDependencies(CancellationToken cancellationToken = default);

        /// <summary>
        /// Tells the app's parts whether the user is at work with it or away (on a break).
        /// </summary>
        void SendStatusUpdate(User.Activity activity);
    }
}
