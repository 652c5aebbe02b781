// Stand-in for Foundation (macOS host, not available here): the marker that lets NSObject subclasses skip native initialisation.
namespace Foundation
{
	public sealed class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty = null;

		NSObjectFlag() { }
	}
}
