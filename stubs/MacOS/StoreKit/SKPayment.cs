// Stand-in for StoreKit (macOS host, not available here): SKPayment, a request to buy a product.
using System;
using Foundation;

namespace StoreKit
{
	public class SKPayment : NSObject
	{
		private SKPayment(string productIdentifier) { ProductIdentifier = productIdentifier; }

		public static SKPayment CreateFrom(SKProduct product) => new SKPayment(product?.ProductIdentifier);
		public static SKPayment CreateFrom(string identifier) => new SKPayment(identifier);

		public string ProductIdentifier { get; }
		public nint Quantity { get; set; } = 1;
	}
}
