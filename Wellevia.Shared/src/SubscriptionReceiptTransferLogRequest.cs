
/*
 * User and subscription references; IsValid is true only when both are non-empty.
 */
namespace Wellevia.Shared
{
	public class SubscriptionReceiptTransferLogRequest
	{
		public string UserRef { get; set; }
		public string SubscriptionRef { get; set; }

		public bool IsValid => !string.IsNullOrEmpty(UserRef) && !string.IsNullOrEmpty(SubscriptionRef);
	}
}
