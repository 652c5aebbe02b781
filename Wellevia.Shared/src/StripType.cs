/*
 * Strip kinds, from Regular at 0 to FeatureBlock at 7.
 */
namespace Wellevia.Shared
{
	public enum StripType
	{
		Regular,
		Lozenge,
		Editions,
		Music,
		Event,
		Artist,
		BlogPost,
		FeatureBlock,
	}
}
