/*
 * Carries three free-text fields, title, artist and instrument, for creating a user file.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserFileCreateModel
	{
		public string Title { get; set; }
		public string Artist { get; set; }
		public string Instrument { get; set; }
	}
}
