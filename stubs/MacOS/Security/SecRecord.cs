// Stand-in for Security (macOS host, not available here): a keychain item or query.
using Foundation;

namespace Security
{
	public class SecRecord
	{
		public SecRecord(SecKind secKind) { Kind = secKind; }

		public SecKind Kind { get; }
		public string Service { get; set; }
		public string Account { get; set; }
		public string Label { get; set; }
		public string Description { get; set; }
		public string AccessGroup { get; set; }
		public SecAccessible Accessible { get; set; }
		public NSData Generic { get; set; }
		public NSData ValueData { get; set; }

		/// <summary>Whether this query matches <paramref name="item"/>: every field the query sets is equal.</summary>
		internal bool Matches(SecRecord item) => Kind == item.Kind
			&& (Service == null || Service == item.Service)
			&& (Account == null || Account == item.Account)
			&& (Label == null || Label == item.Label)
			&& (AccessGroup == null || AccessGroup == item.AccessGroup)
			&& (Generic == null || item.Generic != null && Generic.ToString() == item.Generic.ToString());
	}
}
