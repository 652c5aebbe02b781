/*
 * Direction of a credit transaction: Debit is 0 and Credit is 1.
 */
namespace Wellevia.Shared
{
	public enum CreditTransactionType
	{
		Debit,
		Credit
	}
}
