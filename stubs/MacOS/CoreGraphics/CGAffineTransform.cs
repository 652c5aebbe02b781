// Stand-in for CoreGraphics (macOS host, not available here): a 2D affine transform.
using System;

namespace CoreGraphics
{
	public struct CGAffineTransform
	{
		public nfloat xx, yx, xy, yy, x0, y0;

		public CGAffineTransform(nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			this.xx = xx; this.yx = yx; this.xy = xy; this.yy = yy; this.x0 = x0; this.y0 = y0;
		}

		public static CGAffineTransform MakeIdentity() => new CGAffineTransform(1, 0, 0, 1, 0, 0);
		public static CGAffineTransform MakeTranslation(nfloat tx, nfloat ty) => new CGAffineTransform(1, 0, 0, 1, tx, ty);
		public static CGAffineTransform MakeScale(nfloat sx, nfloat sy) => new CGAffineTransform(sx, 0, 0, sy, 0, 0);
		public static CGAffineTransform MakeRotation(nfloat angle) =>
			new CGAffineTransform((nfloat)Math.Cos(angle), (nfloat)Math.Sin(angle), (nfloat)(-Math.Sin(angle)), (nfloat)Math.Cos(angle), 0, 0);

		/// <summary>The transform that applies <paramref name="a"/> first, then <paramref name="b"/>.</summary>
		public static CGAffineTransform Multiply(CGAffineTransform a, CGAffineTransform b) => new CGAffineTransform(
			a.xx * b.xx + a.yx * b.xy, a.xx * b.yx + a.yx * b.yy,
			a.xy * b.xx + a.yy * b.xy, a.xy * b.yx + a.yy * b.yy,
			a.x0 * b.xx + a.y0 * b.xy + b.x0, a.x0 * b.yx + a.y0 * b.yy + b.y0);

		public static CGAffineTransform operator *(CGAffineTransform a, CGAffineTransform b) => Multiply(a, b);

		public void Multiply(CGAffineTransform b) => this = Multiply(this, b);
		public void Translate(nfloat tx, nfloat ty) => this = Multiply(MakeTranslation(tx, ty), this);
		public void Scale(nfloat sx, nfloat sy) => this = Multiply(MakeScale(sx, sy), this);
		public void Rotate(nfloat angle) => this = Multiply(MakeRotation(angle), this);

		public CGAffineTransform Invert()
		{
			var det = xx * yy - yx * xy;
			if (det == 0)
				return this;
			return new CGAffineTransform(yy / det, -yx / det, -xy / det, xx / det, (xy * y0 - yy * x0) / det, (yx * x0 - xx * y0) / det);
		}

		public override string ToString() => $"[{xx}, {yx}, {xy}, {yy}, {x0}, {y0}]";
	}
}
