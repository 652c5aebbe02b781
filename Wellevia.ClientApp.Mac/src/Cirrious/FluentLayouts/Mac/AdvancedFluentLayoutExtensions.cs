/*
 * Holds a zero default margin and a unit default scale for fluent layout helpers.
 */
using AppKit;
using CoreGraphics;

namespace Cirrious.FluentLayouts.Mac
{
    public static class AdvancedFluentLayoutExtensions
	{
		const float DefaultMargin = 0.0f;
		const float DefaultScale = 1.0f;
    }
}
