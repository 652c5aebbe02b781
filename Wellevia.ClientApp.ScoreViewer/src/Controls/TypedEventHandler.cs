namespace Wellevia.ClientApp.ScoreViewer.Controls {
	/// <summary>
	/// typed event handler
	/// </summary>
	public delegate void TypedEventHandler<TSender, TArgs>(TSender sender, TArgs e);
}
