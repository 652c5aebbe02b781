
/*
 * Request to move a subscription receipt to another identity user; IsValid needs all three
 * identifiers non-empty, while Notes is not checked.
 */
namespace Wellevia.Shared
{
	public class TransferSubscriptionRequestModel
	{
		public string UserRef { get; set; }
		public string TransferToIdentityUserId { get; set; }
		public string SubscriptionReceiptId { get; set; }
		public string Notes { get; set; }

		public bool IsValid => !string.IsNullOrEmpty(UserRef) && !string.IsNullOrEmpty(TransferToIdentityUserId) && !string.IsNullOrEmpty(SubscriptionReceiptId);
	}
}
