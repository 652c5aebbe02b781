// Stand-in for Foundation (macOS host, not available here): a boxed number.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSNumber : NSObject, IComparable<NSNumber>
	{
		/// <summary>
		/// Every value, 64-bit integers too, is held as a double, so 9007199254740993 reads back as
		/// 9007199254740992; the host keeps integers exact.
		/// </summary>
		readonly double _value;
		readonly bool _isBool;

		NSNumber(double value, bool isBool = false) { _value = value; _isBool = isBool; }

		public NSNumber(int value) : this((double)value) { }
		public NSNumber(long value) : this((double)value) { }
		public NSNumber(float value) : this((double)value) { }
		public NSNumber(double value) : this(value, false) { }
		public NSNumber(bool value) : this(value ? 1 : 0, true) { }
		public NSNumber(nfloat value) : this(value.Value) { }

		public static NSNumber FromInt32(int value) => new NSNumber(value);
		public static NSNumber FromInt64(long value) => new NSNumber(value);
		public static NSNumber FromFloat(float value) => new NSNumber(value);
		public static NSNumber FromDouble(double value) => new NSNumber(value);
		public static NSNumber FromBoolean(bool value) => new NSNumber(value);

		public static implicit operator NSNumber(int value) => new NSNumber(value);
		public static implicit operator NSNumber(long value) => new NSNumber(value);
		public static implicit operator NSNumber(float value) => new NSNumber(value);
		public static implicit operator NSNumber(double value) => new NSNumber(value);
		public static implicit operator NSNumber(bool value) => new NSNumber(value);

		public int Int32Value => (int)_value;
		public long Int64Value => (long)_value;
		public float FloatValue => (float)_value;
		public double DoubleValue => _value;
		public nfloat NFloatValue => new nfloat(_value);
		public bool BoolValue => _value != 0;
		public string StringValue => Description;

		public int CompareTo(NSNumber other) => _value.CompareTo(other?._value ?? double.NaN);

		public override bool Equals(NSObject other) => other is NSNumber n && n._value.Equals(_value);
		public override bool Equals(object obj) => obj is NSNumber n && n._value.Equals(_value);
		public override int GetHashCode() => _value.GetHashCode();

		public override string Description => _isBool ? (BoolValue ? "1" : "0") : _value.ToString(CultureInfo.InvariantCulture);
	}
}
