/*
 * Settings collection kinds: Page is 0 and the default, and Category is 1.
 */
namespace Wellevia.Shared
{
	public enum SettingsCollectionDefinitionType
	{
		Page,
		Category
	}
}
