// Stand-in for Foundation's NSAffineTransform (macOS host, not available here): keeps its matrix; Concat would apply it to the current drawing context, and nothing is drawn here.
using System;
using CoreGraphics;

namespace Foundation
{
	public class NSAffineTransform : NSObject
	{
		CGAffineTransform _transform = CGAffineTransform.MakeIdentity();

		public void Translate(nfloat deltaX, nfloat deltaY) => _transform.Translate(deltaX, deltaY);

		public void RotateByDegrees(nfloat angle) => _transform.Rotate((nfloat)(angle * Math.PI / 180));

		public void Concat() { }
	}
}
