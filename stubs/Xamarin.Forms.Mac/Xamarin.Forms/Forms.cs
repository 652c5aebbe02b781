// Stand-in for Xamarin.Forms.Platform.MacOS (not served): Forms.Init puts the Mac platform services in place so the
// served Xamarin.Forms runs here, and registers the exported effects and renderers (a page exported with a renderer of its own is hosted by it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.MacOS;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static void Init()
		{
			// Forms keeps its layout queue in statics: an ended app's main loop drops the queue's pending turn (as its
			// process would end), so a start begins with an empty queue, as in a new process.
			typeof(Layout).GetField("s_relayoutInProgress", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, false);
			typeof(Layout).GetField("s_resolutionList", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, new List<KeyValuePair<Layout, int>>());
			if (IsInitialized)
				return;

			Device.PlatformServices = new MacPlatformServices();
			Device.Info = new MacDeviceInfo();
			Device.SetIdiom(TargetIdiom.Desktop);
			Device.SetFlowDirection(FlowDirection.LeftToRight);
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
			// A page's alerts and action sheets are shown as AppKit alerts, the answer is the button pressed.
			MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, "Xamarin.SendAlert", (page, alert) =>
			{
				var shown = new AppKit.NSAlert { MessageText = alert.Title ?? string.Empty, InformativeText = alert.Message ?? string.Empty };
				foreach (var button in new[] { alert.Accept, alert.Cancel })
					if (button != null)
						shown.AddButton(button);
				alert.SetResult(shown.RunModal() == AppKit.NSAlert.FirstButtonReturn && alert.Accept != null);
			});
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, "Xamarin.ShowActionSheet", (page, sheet) =>
			{
				var buttons = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(button => button != null).ToList();
				var shown = new AppKit.NSAlert { MessageText = sheet.Title ?? string.Empty };
				buttons.ForEach(button => shown.AddButton(button));
				var index = (int)(shown.RunModal() - AppKit.NSAlert.FirstButtonReturn);
				sheet.SetResult(index >= 0 && index < buttons.Count ? buttons[index] : sheet.Cancel);
			});
			IsInitialized = true;
		}

		private static readonly object Subscriber = new object();
	}
}
