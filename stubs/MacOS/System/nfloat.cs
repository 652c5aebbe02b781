// Stand-in for the macOS frameworks' native float type System.nfloat (the host's CGFloat, 64-bit here): a double wrapper.
using System.Globalization;

namespace System
{
	public readonly struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable
	{
		public readonly double Value;

		public nfloat(double value) { Value = value; }
		public nfloat(float value) { Value = value; }

		public static readonly nfloat MaxValue = new nfloat(double.MaxValue);
		public static readonly nfloat MinValue = new nfloat(double.MinValue);
		public static readonly nfloat Epsilon = new nfloat(double.Epsilon);
		public static readonly nfloat PositiveInfinity = new nfloat(double.PositiveInfinity);

		public static implicit operator nfloat(float v) => new nfloat(v);
		public static implicit operator nfloat(int v) => new nfloat(v);
		public static implicit operator nfloat(long v) => new nfloat(v);
		public static implicit operator nfloat(nint v) => new nfloat(v);
		public static explicit operator nfloat(double v) => new nfloat(v);
		public static explicit operator nfloat(decimal v) => new nfloat((double)v);
		public static implicit operator double(nfloat v) => v.Value;
		public static explicit operator float(nfloat v) => (float)v.Value;
		public static explicit operator int(nfloat v) => (int)v.Value;
		public static explicit operator long(nfloat v) => (long)v.Value;
		public static explicit operator nint(nfloat v) => (nint)v.Value;
		public static explicit operator decimal(nfloat v) => (decimal)v.Value;

		public static nfloat operator +(nfloat v) => v;
		public static nfloat operator -(nfloat v) => new nfloat(-v.Value);
		public static nfloat operator ++(nfloat v) => new nfloat(v.Value + 1);
		public static nfloat operator --(nfloat v) => new nfloat(v.Value - 1);
		public static nfloat operator +(nfloat a, nfloat b) => new nfloat(a.Value + b.Value);
		public static nfloat operator -(nfloat a, nfloat b) => new nfloat(a.Value - b.Value);
		public static nfloat operator *(nfloat a, nfloat b) => new nfloat(a.Value * b.Value);
		public static nfloat operator /(nfloat a, nfloat b) => new nfloat(a.Value / b.Value);
		public static nfloat operator %(nfloat a, nfloat b) => new nfloat(a.Value % b.Value);
		public static bool operator ==(nfloat a, nfloat b) => a.Value == b.Value;
		public static bool operator !=(nfloat a, nfloat b) => a.Value != b.Value;
		public static bool operator <(nfloat a, nfloat b) => a.Value < b.Value;
		public static bool operator >(nfloat a, nfloat b) => a.Value > b.Value;
		public static bool operator <=(nfloat a, nfloat b) => a.Value <= b.Value;
		public static bool operator >=(nfloat a, nfloat b) => a.Value >= b.Value;

		public nfloat Floor() => new nfloat(Math.Floor(Value));

		public static bool IsNaN(nfloat v) => double.IsNaN(v.Value);
		/// <summary>
		/// Parse and TryParse here read with the invariant culture, whereas Xamarin's nfloat parses
		/// with the current culture.
		/// </summary>
		public static nfloat Parse(string s) => new nfloat(double.Parse(s, CultureInfo.InvariantCulture));
		public static bool TryParse(string s, out nfloat result)
		{
			var ok = double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d);
			result = new nfloat(d);
			return ok;
		}

		public int CompareTo(object obj) => obj is nfloat n ? CompareTo(n) : Value.CompareTo(obj);
		public int CompareTo(nfloat other) => Value.CompareTo(other.Value);
		public bool Equals(nfloat other) => Value.Equals(other.Value);
		public override bool Equals(object obj) => obj is nfloat n && Equals(n);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
		public string ToString(string format) => Value.ToString(format);
		public string ToString(IFormatProvider provider) => Value.ToString(provider);
		public string ToString(string format, IFormatProvider provider) => Value.ToString(format, provider);
	}
}
