// Stand-in for AppKit (macOS host, not available here): the relation of a layout constraint.
namespace AppKit
{
	public enum NSLayoutRelation : long { LessThanOrEqual = -1, Equal = 0, GreaterThanOrEqual = 1 }
}
