namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models
{
    /// <summary>
    /// Bookmark Flags Type
    /// </summary>
    public enum BookMarkType
	{
		/// <summary>
		/// The numbers may be stored or exchanged, so existing values must stay as they are.
		/// </summary>
		Unknown = 0,
		BookMark = 1,
		RepeatStart = 2,
		RepeatEnd = 3,
		Skip = 4
	}
}
