/*
 * Difficulty levels in rising order, from Easy at 0 to Hard at 4.
 */
namespace Wellevia.Shared
{
	public enum PlayLevel
	{
		Easy,
		EasyMedium,
		Medium,
		MediumHard,
		Hard,
	}
}
