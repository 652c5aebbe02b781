/*
 * A WorktitleView subclass whose empty constructor adds nothing of its own.
 */
using Foundation;

namespace Wellevia.ClientApp.Mac.Views {
	public class EditionView : WorktitleView {

		public EditionView ()
		{
			
		}
	}
}
