/*
 * Gathers fields for creating a user profile: tokens, profile type, names, cover, instruments and
 * referral code.
 */
using System.Collections.Generic;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserProfileCreateModel
	{
		public string CreatedUserProfileId { get; set; }
		public string RequestToken { get; set; }
		public string DeviceToken { get; set; }
		public ProfileType ProfileType { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string CoverUrl { get; set; }
		public List<UserInstrumentModel> Instruments { get; set; }
		/// <summary>
		/// Free-form string-to-string map; like Instruments, it stays null unless the caller
		/// assigns it.
		/// </summary>
		public Dictionary<string,string> Extra { get; set; }
		public string ReferralCode { get; set; }
	}
}
