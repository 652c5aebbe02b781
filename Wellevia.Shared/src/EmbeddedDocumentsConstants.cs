/*
 * Fixed string ids for the welcome and loading embedded documents.
 */
namespace Wellevia.Shared
{
	public static class EmbeddedDocumentsConstants
	{
		public const string WelcomeDocId = "welcome-doc-id";
		public const string LoadingDocId = "loading-doc-id";
	}
}
