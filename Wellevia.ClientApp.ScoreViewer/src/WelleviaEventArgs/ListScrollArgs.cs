/*
 * Event data for a list scroll: position, cell size and whether to animate.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs
{
	public class ListScrollArgs : EventArgs
	{
		public int Position { set; get; }
		public int CellSize { set; get; }
		public bool Animate { set; get; }
	}
}
