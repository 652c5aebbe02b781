// Stand-in for StoreKit (macOS host, not available here): SKProductsRequest. No store here: every identifier comes back as invalid (no products to buy).
using System;
using System.Linq;
using Foundation;

namespace StoreKit
{
	public class SKProductsRequest : SKRequest
	{
		private readonly string[] _identifiers;

		public SKProductsRequest(NSSet productIdentifiers)
		{
			_identifiers = productIdentifiers?.Select(o => o?.ToString()).ToArray() ?? new string[0];
		}

		public ISKProductsRequestDelegate Delegate { get; set; }
		public NSObject WeakDelegate { get => Delegate as NSObject; set => Delegate = value as ISKProductsRequestDelegate; }

		public override void Start() => Delegate?.ReceivedResponse(this, new SKProductsResponse(new SKProduct[0], _identifiers));
	}
}
