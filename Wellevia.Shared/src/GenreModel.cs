namespace Wellevia.Shared
{
	/// <summary>
	/// Catalogue entry a score item is tagged with; the items only carry it along.
	/// </summary>
	public class GenreModel
	{
	}
}
