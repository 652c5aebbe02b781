/*
 * Starts the Cocoa app by initialising AppKit and then running its main event loop.
 */
using AppKit;

namespace Wellevia.ClientApp.Mac
{
	static class MainClass
	{
		static void Main (string[] args)
		{
			NSApplication.Init ();
			NSApplication.Main (args);
		}
	}
}
