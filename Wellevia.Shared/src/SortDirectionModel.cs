/*
 * Sort order: Asc is 0 and the default, and Desc is 1.
 */
namespace Wellevia.Shared
{
	public enum SortDirectionModel
	{
		Asc,
		Desc
	}
}
