namespace Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator
{
	/// <summary>
	/// KDA Scroll mode
	/// </summary>
	public enum ScrollMode
	{
		/// <summary>
		/// No value is 0, so default(ScrollMode) is not a named mode.
		/// </summary>
		View = 1,
		Navigation = 2,
	}
}
