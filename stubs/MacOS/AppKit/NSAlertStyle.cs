// Stand-in for AppKit (macOS host, not available here): the style of an alert.
namespace AppKit
{
	public enum NSAlertStyle : ulong { Warning = 0, Critical = 2 }
}
