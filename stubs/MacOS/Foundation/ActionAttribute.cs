// Stand-in for Foundation (macOS host, not available here): marks a method a nib's control would call.
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute() { }
		public ActionAttribute(string selector) : base(selector) { }
	}
}
