// Stand-in for Security (macOS host, not available here): the class of a keychain item.
namespace Security
{
	public enum SecKind
	{
		InternetPassword, GenericPassword, Certificate, Key, Identity,
	}
}
