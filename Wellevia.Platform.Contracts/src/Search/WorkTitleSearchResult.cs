/*
 * Binds GenericSearchResult to a work title item whose only member is Score.
 */
namespace Wellevia.Platform.Contracts.Search
{
	public class WorkTitleSearchResult : GenericSearchResult<WorkTitleSearchViewModel>
	{
	}

	public class WorkTitleSearchViewModel : ITopResult
	{
		public double Score { get; set; }
	}
}
