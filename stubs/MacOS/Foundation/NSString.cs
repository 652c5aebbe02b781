// Stand-in for Foundation (macOS host, not available here): an immutable string object.
using System;

namespace Foundation
{
	public class NSString : NSObject, IComparable<NSString>
	{
		public static readonly NSString Empty = new NSString(string.Empty);

		readonly string _value;

		public NSString() : this(string.Empty) { }

		public NSString(string str) { _value = str ?? throw new ArgumentNullException(nameof(str)); }

		public nint Length => _value.Length;

		public static implicit operator string(NSString str) => str?._value;

		public static explicit operator NSString(string str) => str == null ? null : new NSString(str);

		public static bool operator ==(NSString a, NSString b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(NSString a, NSString b) => !(a == b);

		public NSString Substring(nint start, nint length) => new NSString(_value.Substring((int)start, (int)length));

		public int CompareTo(NSString other) => string.CompareOrdinal(_value, other?._value);

		public override bool Equals(NSObject other) => other is NSString s && s._value == _value;

		public override bool Equals(object obj) => obj is NSString s && s._value == _value;

		public override int GetHashCode() => _value.GetHashCode();

		public override string Description => _value;

		public override string ToString() => _value;
	}
}
