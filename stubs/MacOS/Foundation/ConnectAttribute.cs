// Stand-in for Foundation (macOS host, not available here): marks a property backed by a nib connection.
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ConnectAttribute : Attribute
	{
		public ConnectAttribute() { }
		public ConnectAttribute(string name) { Name = name; }

		public string Name { get; set; }
	}
}
