// Stand-in for StoreKit (macOS host, not available here): SKRequest, a request to the store.
using System;
using Foundation;

namespace StoreKit
{
	public class SKRequest : NSObject
	{
		public virtual void Start() { }
		public virtual void Cancel() { }
	}
}
