/*
 * Raises the entry's Completed event when Return or the keypad Enter key is released, after the
 * base renderer has handled the key.
 */
using AppKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class AddEditAnnotationLayerEntryRenderer : EntryRenderer
	{
		private const ushort KeyCodeEnter = 36;
		private const ushort KeyCodeNumPadEnter = 76;

		public override void KeyUp(NSEvent theEvent)
		{
			base.KeyUp(theEvent);

			var keyCode = theEvent.KeyCode;
			if (keyCode == KeyCodeEnter || keyCode == KeyCodeNumPadEnter)
			{
				(Element as IEntryController)?.SendCompleted();
			}
		}
	}
}
