/*
 * Print request levels: Instrument is 2 and Page is 3, the same values as in
 * PrintTransactionLevel.
 */
namespace Wellevia.Shared
{
	public enum PrintRequestLevel
	{
		Instrument = 2,
		Page = 3
	}
}
