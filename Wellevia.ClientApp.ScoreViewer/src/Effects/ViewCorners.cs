/*
 * Values other than All are distinct powers of two, so corners can be OR-ed together.
 */
namespace Wellevia.ClientApp.ScoreViewer.Effects {
	/// <summary>
	/// corners settings
	/// </summary>
	public enum ViewCorners {
		All = 0,
		Left = 1,
		Right = 2,
		TopLeft = 4,
		TopRight = 8,
		BottomLeft = 16,
		BottomRight = 32
	}
}
