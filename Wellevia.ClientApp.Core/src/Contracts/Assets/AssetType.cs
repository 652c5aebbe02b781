namespace Wellevia.Platform.Contracts.Assets
{
	/// <summary>
	/// Asset kinds by name; the name also serves as a file name when an asset has no URL.
	/// </summary>
	public static class AssetType
	{
		public const string Cover = "cover";
	}
}
