// Stand-in for Foundation (macOS host, not available here): a boxed geometry value.
using CoreGraphics;

namespace Foundation
{
	public class NSValue : NSObject
	{
		readonly object _value;

		protected NSValue(object value) { _value = value; }

		public static NSValue FromCGRect(CGRect rect) => new NSValue(rect);
		public static NSValue FromCGPoint(CGPoint point) => new NSValue(point);
		public static NSValue FromCGSize(CGSize size) => new NSValue(size);
		public static NSValue FromRange(NSRange range) => new NSValue(range);

		public CGRect CGRectValue => _value is CGRect r ? r : CGRect.Empty;
		public CGPoint CGPointValue => _value is CGPoint p ? p : CGPoint.Empty;
		public CGSize CGSizeValue => _value is CGSize s ? s : CGSize.Empty;
		public NSRange RangeValue => _value is NSRange r ? r : default;

		public override bool Equals(NSObject other) => other is NSValue v && Equals(v._value, _value);
		public override bool Equals(object obj) => obj is NSValue v && Equals(v._value, _value);
		public override int GetHashCode() => _value?.GetHashCode() ?? 0;
		public override string Description => _value?.ToString();
	}
}
