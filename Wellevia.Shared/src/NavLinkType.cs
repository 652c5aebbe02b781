namespace Wellevia.Shared
{
	/// <summary>
	/// The screens a navigating command opens: the whole of a content strip, on the discover
	/// pages or in search, with items or without.
	/// </summary>
	public enum NavLinkType
	{
		ContentStripAll,
		ContentStripAllEmpty,
		ContentStripAllSearch,
		ContentStripAllSearchNoItems
	}
}
