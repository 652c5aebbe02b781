/*
 * Blob change kinds: AddedOrUpdated is 0 and Deleted is 1.
 */
namespace Wellevia.Shared
{
	public enum BlobEventType
	{
		AddedOrUpdated,
		Deleted
	}
}
