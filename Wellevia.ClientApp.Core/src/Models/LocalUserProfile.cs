/*
 * Holds one user's profile data: identity and tokens, profile type, instruments, recent searches,
 * screenshot and subscription details, country, and the last saved seat session with a UTC save
 * time.
 */
using System;
using System.Collections.Generic;

using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.DynamicSeats;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Models
{
    public class LocalUserProfile
    {
        #region Properties

        public string UserId { set; get; }

        public string RequestToken { set; get; }

        /// <summary>
        /// Only code in this assembly can replace the token once it is set.
        /// </summary>
        public string DeviceUserToken { internal set; get; }

        public ProfileType ProfileType { set; get; }

        /// <summary>
        /// This and IsEmpty have no setter, and the constructor leaves them unset, so both read
        /// false.
        /// </summary>
        public bool IsProfileRegistered { get; }

        public bool IsEmpty { get; }

        public IList<UserInstrumentModel> Instruments { set; get; }
        public IList<string> RecentSearches { set; get; }

        public string Description { set; get; }

        public string FirstName { set; get; }

        public string LastName { set; get; }

        public string Cover { set; get; }

        public string LastMaintenanceMessageId { set; get; }
        public UserScreenshotInfoModel ScreenshotInfo { set; get; }
        public bool IsScreenCaptureAllowed { set; get; }

        public bool IsFreeTrialRequired { set; get; }

        public ReceiptModel SubscriptionReceipt { set; get; }

        public string CountryCode { set; get; }

        public SeatGroupWithSeatModel LastSavedSession { set; get; }

        public DateTime DeviceSavedUtcTime { set; get; }
        
        #endregion

        /// <summary>
        /// The device token is the only required value. Every other member starts at its default,
        /// such as null lists and DateTime.MinValue.
        /// </summary>
        public LocalUserProfile(string deviceUserToken)
        {
            DeviceUserToken = deviceUserToken;
        }
    }
}
