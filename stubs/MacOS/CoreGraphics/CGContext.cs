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

		protected CGAffineTransform Ctm { get; private set; } = CGAffineTransform.MakeIdentity();

		public CGColor FillColor { get; private set; } = new CGColor(0, 0, 0, 1);

		public CGColor StrokeColor { get; private set; } = new CGColor(0, 0, 0, 1);

		public nfloat Alpha { get; private set; } = 1;

		public CGInterpolationQuality InterpolationQuality { get; set; }

		public CGColorRenderingIntent RenderingIntent { get; private set; }

		public CGBlendMode BlendMode { get; private set; }

		public nfloat LineWidth { get; private set; } = 1;

		public void TranslateCTM(nfloat tx, nfloat ty) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeTranslation(tx, ty), Ctm);
		public void ScaleCTM(nfloat sx, nfloat sy) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeScale(sx, sy), Ctm);

		public void SetFillColor(CGColor color) => FillColor = color;
		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => FillColor = new CGColor(red, green, blue, alpha);
		public void SetRGBFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => SetFillColor(red, green, blue, alpha);
		public void SetRenderingIntent(CGColorRenderingIntent intent) => RenderingIntent = intent;

		// Drawing: no pixels here.
		public virtual void FillRect(CGRect rect) { }
		public virtual void DrawImage(CGRect rect, CGImage image) { }
		public virtual void DrawPDFPage(CGPDFPage page) { }
		public void AddPath(CGPath path) { }
		public void AddRect(CGRect rect) { }
		public void AddEllipseInRect(CGRect rect) { }
		public void MoveTo(nfloat x, nfloat y) { }
		public void AddLineToPoint(nfloat x, nfloat y) { }
		public void ClosePath() { }

		public virtual void Dispose() { }
	}
}
