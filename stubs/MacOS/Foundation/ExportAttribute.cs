// Stand-in for Foundation (macOS host, not available here): names the selector a member is exported under.
using System;
using ObjCRuntime;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Interface, AllowMultiple = true)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string selector) { Selector = selector; }
		public ExportAttribute(string selector, ArgumentSemantic semantic) { Selector = selector; ArgumentSemantic = semantic; }

		public string Selector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
	}
}
