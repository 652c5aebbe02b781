/*
 * Print transaction levels numbered 1 to 3, so the default value of 0 has no name.
 */
namespace Wellevia.Shared
{
	public enum PrintTransactionLevel
	{
		Edition = 1,
		Instrument = 2,
		Page = 3
	}
}
