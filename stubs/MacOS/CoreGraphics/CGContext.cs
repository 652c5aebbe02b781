// Stand-in for CoreGraphics (macOS host, not available here): a drawing context; it keeps its state (transform, colours) and draws nothing.
using System;
using System.Collections.Generic;

namespace CoreGraphics
{
	public class CGContext : IDisposable
	{
		readonly Stack<(CGAffineTransform Ctm, CGColor Fill, CGColor Stroke, nfloat Alpha)> _states =
			new Stack<(CGAffineTransform, CGColor, CGColor, nfloat)>();

		public CGContext() { }

		public CGAffineTransform GetCTM() => Ctm;

		protected CGAffineTransform Ctm { get; private set; } = CGAffineTransform.MakeIdentity();

		public CGColor FillColor { get; private set; } = new CGColor(0, 0, 0, 1);

		public CGColor StrokeColor { get; private set; } = new CGColor(0, 0, 0, 1);

		public nfloat Alpha { get; private set; } = 1;

		public CGInterpolationQuality InterpolationQuality { get; set; }

		public CGColorRenderingIntent RenderingIntent { get; private set; }

		public CGBlendMode BlendMode { get; private set; }

		public nfloat LineWidth { get; private set; } = 1;

		public void SaveState() => _states.Push((Ctm, FillColor, StrokeColor, Alpha));

		public void RestoreState()
		{
			if (_states.Count == 0)
				return;
			var s = _states.Pop();
			Ctm = s.Ctm;
			FillColor = s.Fill;
			StrokeColor = s.Stroke;
			Alpha = s.Alpha;
		}

		public void TranslateCTM(nfloat tx, nfloat ty) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeTranslation(tx, ty), Ctm);
		public void ScaleCTM(nfloat sx, nfloat sy) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeScale(sx, sy), Ctm);
		public void RotateCTM(nfloat angle) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeRotation(angle), Ctm);
		public void ConcatCTM(CGAffineTransform transform) => Ctm = CGAffineTransform.Multiply(transform, Ctm);

		public void SetFillColor(CGColor color) => FillColor = color;
		public void SetStrokeColor(CGColor color) => StrokeColor = color;
		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => FillColor = new CGColor(red, green, blue, alpha);
		public void SetStrokeColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => StrokeColor = new CGColor(red, green, blue, alpha);
		public void SetRGBFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => SetFillColor(red, green, blue, alpha);
		public void SetRGBStrokeColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => SetStrokeColor(red, green, blue, alpha);
		public void SetAlpha(nfloat alpha) => Alpha = alpha;
		public void SetLineWidth(nfloat width) => LineWidth = width;
		public void SetLineCap(CGLineCap cap) { }
		public void SetLineJoin(CGLineJoin join) { }
		public void SetBlendMode(CGBlendMode mode) => BlendMode = mode;
		public void SetRenderingIntent(CGColorRenderingIntent intent) => RenderingIntent = intent;
		public void SetShouldAntialias(bool shouldAntialias) { }

		// Drawing: no pixels here.
		public virtual void FillRect(CGRect rect) { }
		public virtual void StrokeRect(CGRect rect) { }
		public virtual void ClearRect(CGRect rect) { }
		public virtual void FillEllipseInRect(CGRect rect) { }
		public virtual void StrokeEllipseInRect(CGRect rect) { }
		public virtual void DrawImage(CGRect rect, CGImage image) { }
		public virtual void DrawPDFPage(CGPDFPage page) { }
		public void AddPath(CGPath path) { }
		public void AddRect(CGRect rect) { }
		public void AddEllipseInRect(CGRect rect) { }
		public void MoveTo(nfloat x, nfloat y) { }
		public void AddLineToPoint(nfloat x, nfloat y) { }
		public void ClosePath() { }
		public void FillPath() { }
		public void StrokePath() { }
		public void Clip() { }
		public void ClipToRect(CGRect rect) { }

		public virtual void Dispose() { }
	}
}
