using System;
using Wellevia.ClientApp.ScoreViewer.Enums;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
	/// <summary>
	/// One drawn annotation on a page, together with the canvas and screen metrics it was drawn
	/// under.
	/// </summary>
	public class DrawElement : ICloneable
	{
		public string Id { set; get; }

		public DateTime TimeAdded { set; get; }

		public string LayerId { set; get; }

		public SKPath SkPath { set; get; }

		public SKPaint SkPaint { set; get; }

		public string Text { set; get; }

		public string ResourceRef { set; get; }

		public SKPoint SkPoint { set; get; }

		public bool IsSmartPen { set; get; }

		public bool IsSimplified { set; get; }

		public int PageNumber { set; get; }

		/// <summary>
		/// Canvas and screen sizes are stored so the stroke can be rescaled when shown on another
		/// display.
		/// </summary>
		public double CanvasWidth { set; get; }

		public double CanvasHeight { set; get; }

		public ushort Version { set; get; }

		public double CanvasScale { set; get; }

		public double ScreenScale { set; get; }

		public double ScreenResolutionWidth { set; get; }

		public double ScreenResolutionHeight { set; get; }

		public PenSelection Tool { set; get; }

		public string PresetSymbolId { set; get; }

		/// <summary>
		/// The bounds of the element's path.
		/// </summary>
		public SKRect Bounds => SkPath?.TightBounds ?? SKRect.Empty;

		/// <summary>
		/// Called after the path was changed in place. Bounds are read from SkPath, so they follow
		/// it without anything to copy.
		/// </summary>
		public void SyncBoundsI()
		{
		}

		/// <summary>
		/// Shallow copy: the clone shares SkPath and SkPaint with the original, so disposing one
		/// disposes both.
		/// </summary>
		public object Clone() => MemberwiseClone();
	}
}
