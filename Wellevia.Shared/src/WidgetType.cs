/*
 * Widget kinds: Widget is 0 and the default, and Toolbox is 1.
 */
namespace Wellevia.Shared
{
	public enum WidgetType
	{
		Widget,
		Toolbox
	}
}
