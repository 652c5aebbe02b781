/*
 * Carries a request identifier, an approval decision and free-text notes.
 */
namespace Wellevia.Shared
{
	public class ReviewAnonymizationRequestModel
	{
		public string RequestId { get; set; }
		public bool IsApproved { get; set; }
		public string Notes { get; set; }
	}
}
