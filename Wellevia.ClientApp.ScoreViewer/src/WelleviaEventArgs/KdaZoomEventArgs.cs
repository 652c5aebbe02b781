/*
 * Event data for a zoom change: zoom factor, X and Y offsets, and a reload flag.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs
{
	public class KdaZoomEventArgs : EventArgs
    {
		public double Zoom { set; get; }

		public double XOffset { set; get; }

		public double YOffset { set; get; }

		public bool reload { set; get; }
	}
}
