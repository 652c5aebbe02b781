/*
 * Carries one applied referral code: who applied it, the referring user's name, cover asset, code
 * and reference, and its redemption state. The redemption dates, type and gift card expiry are
 * nullable and may be absent, while CreatedAt always holds a value.
 */
using System;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Referrals
{
	public class AppliedReferralCodeModel
	{
		public string Id { get; set; }
		public string UserRef { get; set; }
		public string ReferralUserFirstName { get; set; }
		public string ReferralUserLastName { get; set; }
		public AssetModel ReferralUserCover { get; set; }
		public string ReferralCode { get; set; }
		public string ReferralUserRef { get; set; }

		/// <summary>
		/// Redeemed and Redeemable are two separate flags, and nothing here links them to each
		/// other or to RedeemedOn.
		/// </summary>
		public bool Redeemed { get; set; }
		public bool Redeemable { get; set; }
		
		public DateTime? RedeemedOn { get; set; }
		public DateTime? RedeemRequestedOn { get; set; }
		public RedemptionType? RedemptionType { get; set; }
		public string GiftCardUrl { get; set; }
		public DateTime? GiftCardExpiryDate { get; set; }
		
		public DateTime CreatedAt { get; set; }
		
	}
}
