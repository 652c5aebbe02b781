// Stand-in for AppKit (macOS host, not available here): a named appearance (Aqua, DarkAqua...).
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public class NSAppearance : NSObject
	{
		private static readonly Dictionary<string, NSAppearance> _appearances = new Dictionary<string, NSAppearance>();

		public static readonly NSString NameAqua = new NSString("NSAppearanceNameAqua");
		public static readonly NSString NameDarkAqua = new NSString("NSAppearanceNameDarkAqua");

		private NSAppearance(string name) { Name = name; }

		public virtual string Name { get; }
		/// <summary>
		/// Always starts as Aqua here, while in AppKit the current appearance follows the system
		/// and can be DarkAqua.
		/// </summary>
		public static NSAppearance CurrentAppearance { get; set; } = GetAppearance(NameAqua);

		public static NSAppearance GetAppearance(NSString name)
		{
			if (name == null)
				return null;
			lock (_appearances) {
				if (!_appearances.TryGetValue(name, out var appearance))
					_appearances[name] = appearance = new NSAppearance(name);
				return appearance;
			}
		}
	}
}
