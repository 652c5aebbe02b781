
namespace Wellevia.Shared
{
	/// <summary>
	/// Destination for moving a profile; the source account is not part of this model.
	/// </summary>
	public class TransferProfileModel
	{
        /// <summary>
        /// Identity UserId for destination user
        /// </summary>
		public string DestinationIdentityUserId { get; set; }
		public string Notes { get; set; }	
	}
}
