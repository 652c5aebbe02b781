// Stand-in for CoreAnimation (macOS host, not available here): the fill modes of an animation.
namespace CoreAnimation
{
	public static class CAFillMode
	{
		public const string Forwards = "forwards";
		public const string Removed = "removed";
	}
}
