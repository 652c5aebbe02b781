/*
 * Contract for a list view model that exposes a sort menu.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.ViewModels
{
	public interface ISortableListViewModel
	{
		SortMenuViewModel SortViewModel { get; }
	}
}
