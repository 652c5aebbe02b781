// Stand-in for Foundation (macOS host, not available here): a boxed geometry value.
using CoreGraphics;

namespace Foundation
{
	public class NSValue : NSObject
	{
		readonly object _value;

		protected NSValue(object value) { _value = value; }


		public CGRect CGRectValue => _value is CGRect r ? r : CGRect.Empty;

		public override bool Equals(NSObject other) => other is NSValue v && Equals(v._value, _value);
		public override bool Equals(object obj) => obj is NSValue v && Equals(v._value, _value);
		public override int GetHashCode() => _value?.GetHashCode() ?? 0;
		public override string Description => _value?.ToString();
	}
}
