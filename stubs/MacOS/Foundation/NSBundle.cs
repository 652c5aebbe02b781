// Stand-in for Foundation (macOS host, not available here): the app bundle; its Info.plist values come from the entry assembly and its resources from the app folder.
using System;
using System.IO;
using System.Reflection;

namespace Foundation
{
	public class NSBundle : NSObject
	{
		NSDictionary _infoDictionary;

		public NSBundle(string path) { BundlePath = path; }

		public static NSBundle MainBundle { get; } = new NSBundle(AppContext.BaseDirectory);

		public string BundlePath { get; }

		public string ResourcePath => BundlePath;

		public string BundleIdentifier => (Assembly.GetEntryAssembly()?.GetName().Name) ?? "app";

		public NSDictionary InfoDictionary
		{
			get
			{
				if (_infoDictionary == null)
				{
					var asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
					var version = asm.GetName().Version ?? new Version(1, 0);
					var info = asm.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
					var d = new NSMutableDictionary();
					d["CFBundleShortVersionString"] = new NSString(info?.Split('+')[0] ?? version.ToString(3));
					d["CFBundleVersion"] = new NSString(version.Build >= 0 ? version.Build.ToString() : version.Major.ToString());
					d["CFBundleIdentifier"] = new NSString(BundleIdentifier);
					d["CFBundleName"] = new NSString(asm.GetName().Name);
					_infoDictionary = d;
				}
				return _infoDictionary;
			}
		}

		public NSObject ObjectForInfoDictionary(string key) => InfoDictionary[key];

		public string PathForResource(string name, string ofType)
		{
			var file = string.IsNullOrEmpty(ofType) ? name : name + "." + ofType;
			foreach (var dir in new[] { BundlePath, Path.Combine(BundlePath, "Resources") })
			{
				var path = Path.Combine(dir, file);
				if (File.Exists(path))
					return path;
			}
			return null;
		}

		/// <summary>
		/// No nibs exist here: loading the nib named for the owner fills the owner's [Outlet]s with new
		/// objects of their declared types (views are added to the owner when it is a view) and then
		/// sends the owner AwakeFromNib, as loading the nib would. Returns whether the owner has outlets.
		/// </summary>
		public bool LoadNibNamed(string nibName, NSObject owner, out NSArray topLevelObjects)
		{
			topLevelObjects = new NSArray(owner);
			if (owner == null)
				return false;
			var hasOutlets = AppKit.NibOutletLoader.FillOutlets(owner, owner as AppKit.NSView);
			(owner as AppKit.NSResponder)?.AwakeFromNib();
			return hasOutlets;
		}
	}
}
