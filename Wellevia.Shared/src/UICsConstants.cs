namespace Wellevia.Shared
{
	/// <summary>
	/// Codes are kept as decimal digit strings and compare as text, not as numbers.
	/// </summary>
	public static class UICsConstants
	{
		/// <summary>
		/// According to official UIC list "Full score" corresponds the UIC of value 04 0000 (binary 0100 0000 0000 0000 0000 0000 optionally followed by an alphanumeric extension)
		/// 
		/// https://www.uicfinder.org
		/// </summary>
		public const string FullScoreUicTag = "262153";
		public const string OperaVocalScore = "655378";
		public const string BalletScore = "4456457";
		public const string MusicalScore = "4325385";
		public const string OperaScore = "4063241";
	}
}
