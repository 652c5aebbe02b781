/*
 * Receipt check result. Valid is 0 and therefore the default, then Expired and Invalid follow.
 */
namespace Wellevia.Shared
{
	public enum ReceiptState
	{
		Valid,
		Expired,
		Invalid
	}
}
