// Stand-in for AppKit (macOS host, not available here): an open panel; with no one to choose headless it is cancelled and holds no URLs, unless a test chose a file for it.
using Foundation;

namespace AppKit
{
	public class NSOpenPanel : NSSavePanel
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel();

		public virtual bool CanChooseFiles { get; set; } = true;
		public virtual bool CanChooseDirectories { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool ResolvesAliases { get; set; } = true;
		public virtual NSUrl[] Urls { get; protected set; } = new NSUrl[0];

		public override nint RunModal()
		{
			var result = base.RunModal();
			Urls = result == OK ? new[] { Url } : new NSUrl[0];
			return result;
		}
	}
}
