// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the attribute an assembly exports a renderer of an element
// type with; Forms.Init registers the exported renderers.
using System;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}
