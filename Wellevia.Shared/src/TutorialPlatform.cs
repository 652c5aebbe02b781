/*
 * Tutorial target devices, from iPad at 0 to Mac at 5.
 */
namespace Wellevia.Shared
{
	public enum TutorialPlatform
	{
		iPad,
		iPhone,
		AndroidTablet,
		AndroidPhone,
		Windows,
		Mac,
	}

}
