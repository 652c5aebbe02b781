/*
 * Display states for a client feature, from Visible at 0 to Promo at 3.
 */
namespace Wellevia.Shared
{
	public enum AppFeatureState
	{
		Visible,
		Hidden,
		Message,
		Promo
	}
}
