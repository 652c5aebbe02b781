// Stand-in for Foundation (macOS host, not available here): tells the linker to keep a type or member; nothing links here.
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}
}
