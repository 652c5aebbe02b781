using System;
using System.Collections.Generic;
using System.Linq;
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
		/// What the element is: a drawn path, a text or a placed symbol.
		/// </summary>
		public DrawElementType DrawElementType { set; get; }

		/// <summary>
		/// The page the element belongs to, as the annotation caches key it.
		/// </summary>
		public string ParentId => PageNumber.ToString();

		/// <summary>
		/// Whether the element is in the current lasso selection.
		/// </summary>
		public bool IsInLasso { set; get; }

		/// <summary>
		/// Whether the element is a preview shown under the magnifying lens.
		/// </summary>
		public bool IsUnderMagnifyingLens { set; get; }

		/// <summary>
		/// Whether DestroyPath released the path.
		/// </summary>
		public bool IsPathDestroyed { get; private set; }

		/// <summary>
		/// Releases the element's path; the element draws nothing afterwards.
		/// </summary>
		public void DestroyPath()
		{
			SkPath?.Dispose();
			SkPath = null;
			IsPathDestroyed = true;
		}

		/// <summary>
		/// Whether the lasso, the closed polygon through the points, holds the element: every
		/// point of its path lies inside it.
		/// </summary>
		public bool IsLassoPointInside(IReadOnlyList<SKPoint> lassoPoints)
		{
			if (SkPath == null || lassoPoints == null || lassoPoints.Count < 3 || SkPath.PointCount == 0)
				return false;
			using var lasso = new SKPath();
			lasso.AddPoly(lassoPoints.ToArray(), true);
			return SkPath.Points.All(point => lasso.Contains(point.X, point.Y));
		}

		/// <summary>
		/// A copy with its own path and paint, so changing one leaves the other as it is.
		/// </summary>
		public DrawElement DeepClone()
		{
			var clone = (DrawElement)MemberwiseClone();
			clone.SkPath = SkPath == null ? null : new SKPath(SkPath);
			clone.SkPaint = SkPaint?.Clone();
			return clone;
		}

		/// <summary>
		/// Shallow copy: the clone shares SkPath and SkPaint with the original, so disposing one
		/// disposes both.
		/// </summary>
		public object Clone() => MemberwiseClone();
	}
}
