/*
 * Attribute value types for definitions, from Text at 0 to PredefinedToolsDefinitions at 6.
 */
namespace Wellevia.Shared
{
	public enum DefinitionAttributeType
	{
		Text,
		Boolean,
		Number,
		Color,
		Id,
		Translation,
		PredefinedToolsDefinitions
	}
}
