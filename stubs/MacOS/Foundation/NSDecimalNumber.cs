// Stand-in for Foundation (macOS host, not available here): NSDecimalNumber, a decimal value.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSDecimalNumber : NSNumber
	{
		private readonly decimal _value;

		public NSDecimalNumber(decimal value) : base((double)value) { _value = value; }
		public NSDecimalNumber(string numberValue) : this(decimal.Parse(numberValue, CultureInfo.InvariantCulture)) { }

		public decimal NSDecimalValue => _value;
		public override string Description => _value.ToString(CultureInfo.InvariantCulture);
	}
}
