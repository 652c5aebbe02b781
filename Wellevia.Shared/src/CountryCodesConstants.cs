namespace Wellevia.Shared
{
	/// <summary>
	/// Holds two-letter ISO 3166-1 country codes, not numeric region codes.
	/// </summary>
	public static class CountryCodesConstants
	{
		/// <summary>
		/// According UN M49 code for "Eastern Asia" region is 030, but we want CN specifically
		/// 
		/// https://unstats.un.org/unsd/methodology/m49
		/// </summary>
		public const string China = "CN";
	}
}
