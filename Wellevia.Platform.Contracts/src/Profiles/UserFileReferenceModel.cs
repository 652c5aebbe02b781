/*
 * Identifies a user file and its owner, along with title, artist and instrument text.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserFileReferenceModel
	{
		public string UserFileId { get; set; }
		public string OwnerUserRef { get; set; }
		public string Title { get; set; }
		public string Artist { get; set; }
		public string Instrument { get; set; }
	}
}
