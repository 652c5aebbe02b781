/*
 * Holds three independent flags for deleted, succeeded and canceled, each false until set.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Playlist {
	public class NavigationReturnResult {
		public bool IsDeleted { get; set; }
		public bool IsSuccedded { get; set; }
		public bool IsCanceled { get; set; }

		public NavigationReturnResult() {}
	}
}
