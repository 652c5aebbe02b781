/*
 * Bookmark kinds. Unknown is 0, so it is the default ahead of BookMark.
 */
namespace Wellevia.Shared
{
	public enum BookmarkType
	{
		Unknown,
		BookMark,
		RepeatStart,
		RepeatEnd,
		Skip,
	}
}
