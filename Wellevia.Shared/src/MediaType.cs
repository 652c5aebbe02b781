/*
 * MIME type strings for JSON and for two XML content types.
 */
namespace Wellevia.Shared
{
	public static class MediaType
	{
		public const string ApplicationJSON = "application/json";
		public const string ApplicationXML = "application/xml";
		public const string TextXML = "text/xml";
	}
}
