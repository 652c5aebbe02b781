using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
	/// <summary>
	/// Bookmark indicator drawer interface
	/// </summary>
	public interface IBookmarkIndicatorDrawer
	{
		/// <summary>
		/// Draws one indicator onto the canvas, using info for the surface size.
		/// </summary>
		void Draw(SKCanvas canvas, SKImageInfo info, BookmarkIndicatorDrawParams @params);
	}
}
