// Stand-in for Xamarin.Forms.Platform.MacOS (not served): Forms.Init puts the Mac platform services in place so the
// served Xamarin.Forms runs here, and registers the exported effects and renderers (a page exported with a renderer of its own is hosted by it).
using System;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.MacOS;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static void Init()
		{
			if (IsInitialized)
				return;

			Device.PlatformServices = new MacPlatformServices();
			Device.Info = new MacDeviceInfo();
			Device.SetIdiom(TargetIdiom.Desktop);
			Device.SetFlowDirection(FlowDirection.LeftToRight);
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			IsInitialized = true;
		}
	}
}
