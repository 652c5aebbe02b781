namespace Wellevia.Shared
{
	/// <summary>
	/// None is 0; append new stores after Wellevia to keep stored numbers.
	/// </summary>
	public enum StoreType
	{
		None,
		AppleStore,
		GoogleStore,
		MacStore,
		WindowsStore,
		Stripe,
		Institution,
		FreeTrial,
		Wellevia,
	}
}
