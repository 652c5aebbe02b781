// Stand-in for StoreKit (macOS host, not available here): SKProduct, a product of the store.
using System;
using Foundation;

namespace StoreKit
{
	public class SKProduct : NSObject
	{
		public SKProduct(string productIdentifier) { ProductIdentifier = productIdentifier; }

		public string ProductIdentifier { get; }
		public string LocalizedTitle { get; set; } = string.Empty;
		public string LocalizedDescription { get; set; } = string.Empty;
		public NSDecimalNumber Price { get; set; } = new NSDecimalNumber(0m);
	}
}
