// Stand-in for ObjCRuntime (macOS host, not available here): how an exported property holds its value.
namespace ObjCRuntime
{
	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2,
		Weak = 3,
		Strong = Retain,
	}
}
