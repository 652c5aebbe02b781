// Stand-in for Foundation (macOS host, not available here): NSDate, a point in time (seconds since 2001-01-01 UTC).
using System;

namespace Foundation
{
	public class NSDate : NSObject
	{
		private static readonly DateTime ReferenceDate = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public NSDate() : this(DateTime.UtcNow) { }
		private NSDate(DateTime utc) { SecondsSinceReferenceDate = (utc - ReferenceDate).TotalSeconds; }

		public static NSDate Now => new NSDate();

		public double SecondsSinceReferenceDate { get; }

		public static explicit operator DateTime(NSDate d) => ReferenceDate.AddSeconds(d.SecondsSinceReferenceDate);
		public static explicit operator NSDate(DateTime dt) => new NSDate(dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc));

		public override string Description => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000");
	}
}
