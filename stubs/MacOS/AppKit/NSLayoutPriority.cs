// Stand-in for AppKit (macOS host, not available here): the standard layout priorities.
namespace AppKit
{
	public enum NSLayoutPriority
	{
		Required = 1000, DefaultHigh = 750, DragThatCanResizeWindow = 510, WindowSizeStayPut = 500, DragThatCannotResizeWindow = 490,
		DefaultLow = 250, FittingSizeCompression = 50
	}
}
