// Stand-in for StoreKit (macOS host, not available here): SKProductsResponse, the products found and the identifiers not found.
using System;
using Foundation;

namespace StoreKit
{
	public class SKProductsResponse : NSObject
	{
		public SKProductsResponse(SKProduct[] products, string[] invalidProducts)
		{
			Products = products;
			InvalidProducts = invalidProducts;
		}

		public SKProduct[] Products { get; }
		public string[] InvalidProducts { get; }
	}
}
