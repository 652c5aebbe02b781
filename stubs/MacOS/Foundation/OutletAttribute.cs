// Stand-in for Foundation (macOS host, not available here): marks a property a nib would fill (the view stand-ins fill it by reflection).
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute() { }
		public OutletAttribute(string name) : base(name) { }
	}
}
