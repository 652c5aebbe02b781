namespace Wellevia.ClientApp.ScoreViewer.Controls {
	/// <summary>
	/// direction
	/// </summary>
	public enum ThumbDirection {

		/// <summary>
		/// none
		/// </summary>
		None,

		/// <summary>
		/// east
		/// </summary>
		East,

		/// <summary>
		/// west
		/// </summary>
		West
	}
}
