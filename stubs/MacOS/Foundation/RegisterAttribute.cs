// Stand-in for Foundation (macOS host, not available here): names the native class a managed class stands for.
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute() { }
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }

		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}
}
