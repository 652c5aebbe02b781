// Stand-in for Foundation (macOS host, not available here): an error with domain, code and user info.
namespace Foundation
{
	public class NSError : NSObject
	{
		public static readonly NSString LocalizedDescriptionKey = new NSString("NSLocalizedDescription");

		public NSError(NSString domain, nint code, NSDictionary userInfo = null)
		{
			Domain = domain;
			Code = code;
			UserInfo = userInfo ?? new NSDictionary();
		}

		public string Domain { get; }

		public nint Code { get; }

		public NSDictionary UserInfo { get; }

		public string LocalizedDescription => UserInfo[LocalizedDescriptionKey]?.ToString() ?? $"The operation couldn't be completed. ({Domain} error {Code}.)";

		public override string Description => $"Error Domain={Domain} Code={Code} \"{LocalizedDescription}\"";
	}
}
