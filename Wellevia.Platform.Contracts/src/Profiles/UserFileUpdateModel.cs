/*
 * Sealed carrier of a file Id with title, artist and instrument text.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
	public sealed class UserFileUpdateModel
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public string Artist { get; set; }
		public string Instrument { get; set; }
	}
}
