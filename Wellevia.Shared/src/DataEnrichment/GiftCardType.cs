namespace Wellevia.Shared.DataEnrichment
{
	/// <summary>
	/// wellevia is 0 and the default.
	/// </summary>
	public enum GiftCardType
	{
		wellevia,
		UK,
		US,
		Australia,
		NewZealand
	}
}
