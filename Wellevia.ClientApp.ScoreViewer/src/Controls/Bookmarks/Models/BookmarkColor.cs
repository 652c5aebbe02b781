/*
 * Bookmark flag colours as #AARRGGBB strings; each starts with FF, so every colour is fully
 * opaque.
 */
namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models
{
    /// <summary>
    /// Bookmark Flags Colors
    /// </summary>
    public struct BookMarkColor
	{
		public const string Default = "#FF000000";
		public const string Red = "#FFE22236";
		public const string Pink = "#FFDE22E2";
		public const string Blue = "#FF2293E2";
		public const string Green = "#FF17AD74";
	}
}
