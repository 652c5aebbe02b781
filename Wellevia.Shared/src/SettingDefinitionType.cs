/*
 * Setting control kinds. Undefined is 0, then Toggle is 1 and Slider is 2.
 */
namespace Wellevia.Shared
{
	public enum SettingDefinitionType
	{
		Undefined,
		Toggle,
		Slider
	}
}
