// Stand-in for Security (macOS host, not available here): when a keychain item may be read.
namespace Security
{
	public enum SecAccessible
	{
		Invalid = -1, WhenUnlocked, AfterFirstUnlock, Always, WhenUnlockedThisDeviceOnly, AfterFirstUnlockThisDeviceOnly,
		AlwaysThisDeviceOnly, WhenPasscodeSetThisDeviceOnly,
	}
}
