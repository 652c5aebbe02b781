// Stand-in for Security (macOS host, not available here): keychain call results.
namespace Security
{
	public enum SecStatusCode
	{
		Success = 0,
		DuplicateItem = -25299,
		ItemNotFound = -25300,
	}
}
