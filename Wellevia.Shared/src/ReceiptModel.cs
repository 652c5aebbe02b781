/*
 * Mutable holder for a store purchase receipt: product, bundle and transaction identifiers, raw
 * data, owning user, price, state and validity dates.
 */
using System;

namespace Wellevia.Shared
{
	public class ReceiptModel
	{
		public string Id { get; set; }

		public string BundleId { get; set; }

		public string ProductId { get; set; }

		public string TransactionId { get; set; }

		public string Data { get; set; }
		public StoreType Type { get; set; }
		public string UserId { get; set; }
		public ProfileType? UserProfileType { get; set; }
		public string PromotionalOfferId { get; set; }
		public string DeveloperPayload { get; set; }
		public ReceiptState State { get; set; }
		public decimal? Price { get; set; }
		public string LocalizedPrice { get; set; }
		public string Currency { get; set; }
		/// <summary>
		/// StartDate and ExpiredAt are non-nullable, so an unset value reads as DateTime.MinValue
		/// rather than null.
		/// </summary>
		public DateTime StartDate { get; set; }
		public DateTime ExpiredAt { get; set; }
		public SubscriptionType? ProductType { get; set; }
		public int? PartsQuota { get; set; }
		public bool IsTest { get; set; }
		public DateTime? CancelledAt { get; set; }
		public bool AutRenewStatus { get; set; }		
	}
}
