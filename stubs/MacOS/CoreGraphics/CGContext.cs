// Stand-in for CoreGraphics (macOS host, not available here): a drawing context; it keeps its state (transform, fill colour) and draws nothing.
using System;

namespace CoreGraphics
{
	public class CGContext : IDisposable
	{
		public CGContext() { }

		protected CGAffineTransform Ctm { get; private set; } = CGAffineTransform.MakeIdentity();

		public CGColor FillColor { get; private set; } = new CGColor(0, 0, 0, 1);

		public CGInterpolationQuality InterpolationQuality { get; set; }

		public CGColorRenderingIntent RenderingIntent { get; private set; }

		public void TranslateCTM(nfloat tx, nfloat ty) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeTranslation(tx, ty), Ctm);
		public void ScaleCTM(nfloat sx, nfloat sy) => Ctm = CGAffineTransform.Multiply(CGAffineTransform.MakeScale(sx, sy), Ctm);

		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => FillColor = new CGColor(red, green, blue, alpha);
		public void SetRGBFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => SetFillColor(red, green, blue, alpha);
		public void SetRenderingIntent(CGColorRenderingIntent intent) => RenderingIntent = intent;

		// Drawing: no pixels here.
		public virtual void FillRect(CGRect rect) { }
		public virtual void DrawImage(CGRect rect, CGImage image) { }
		public virtual void DrawPDFPage(CGPDFPage page) { }

		/// <summary>
		/// Dispose does nothing in this stub and holds no native context, unlike CoreGraphics,
		/// where disposing releases the underlying drawing context.
		/// </summary>
		public virtual void Dispose() { }
	}
}
