/*
 * Value types a data card field can hold, from IntType at 0 to Image at 9.
 */
namespace Wellevia.Shared.DataEnrichment
{
	public enum DataCardFieldDataType
	{
		IntType,
		Date,
		StringType,
		StringArray,
		LocalizedString,
		LocalizedStringArray,
		TimeSpan,
		Custom,
		BoolType,
		Image
	}
}
