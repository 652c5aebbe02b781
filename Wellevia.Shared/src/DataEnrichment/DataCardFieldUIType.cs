/*
 * Input controls for data card fields, from Text at 0 to Image at 8.
 */
namespace Wellevia.Shared.DataEnrichment
{
	public enum DataCardFieldUIType
	{
		Text,
		LocalizedText,
		MultilineText,
		Spinner,
		DatePicker,
		SingleSelect,
		MultiSelect,
		Component,
		Image
	}
}
