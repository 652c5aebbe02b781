/*
 * Vault access level. Full is 0 and therefore the default, and ReadOnly is 1.
 */
namespace Wellevia.Shared
{
	public enum StorageVaultAccess
	{
		Full,
		ReadOnly
	}
}
