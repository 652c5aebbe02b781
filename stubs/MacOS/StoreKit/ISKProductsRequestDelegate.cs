// Stand-in for StoreKit (macOS host, not available here): the products request delegate protocol.
namespace StoreKit
{
	public interface ISKProductsRequestDelegate
	{
		void ReceivedResponse(SKProductsRequest request, SKProductsResponse response);
	}
}
