/*
 * Read model of a user profile that extends BaseModel with a profile type, names, social counts,
 * cover asset, instruments, screenshot info, access flags and referral and country codes.
 */
using System;
using System.Collections.Generic;
using Wellevia.Shared;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Profiles
{
    #region

    

    #endregion

    public class UserProfileModel : BaseModel
    {
        public ProfileType ProfileType { get; set; }

        public DateTime CreatedAt { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Plain counts rather than lists, with no range checks and nothing here keeping them in
        /// step with other data.
        /// </summary>
        public int Following { get; set; }
        public int Followers { get; set; }
        public int Groups { get; set; }

        public AssetModel Cover { get; set; }
        public List<UserInstrumentModel> Instruments { get; set; }
        /// <summary>
        /// Stays null unless a caller sets it, since nothing here gives it a value.
        /// </summary>
        public UserScreenshotInfoModel ScreenshotInfo { get; set; }

        public bool IsSubscriptionRequired { get; set; }
        public bool IsScreenCaptureAllowed { get; set; }

        public string ReferralCode { get; set; }
        public string CountryCode { get; set; }
    }
}
