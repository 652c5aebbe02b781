// Stand-in for AppKit (macOS host, not available here): the attribute of a view a layout constraint relates.
namespace AppKit
{
	public enum NSLayoutAttribute : long
	{
		NoAttribute = 0, Left = 1, Right = 2, Top = 3, Bottom = 4, Leading = 5, Trailing = 6, Width = 7, Height = 8, CenterX = 9, CenterY = 10,
		LastBaseline = 11, Baseline = 11, FirstBaseline = 12
	}
}
