/*
 * Renders the plugin's RoundedBoxView on macOS by deriving from the Xamarin.Forms BoxView
 * renderer; both change handlers only pass through to the base, so all drawing is the base
 * BoxView's.
 */
using ObjCRuntime;
using Foundation;
using AppKit;
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms;
using System.ComponentModel;

using RoundedBoxView.Forms.Plugin.Abstractions;

namespace RoundedBoxView.Forms.Plugin.macOS
{
	[Preserve(AllMembers = true)]
    public class RoundedBoxViewRenderer : Xamarin.Forms.Platform.MacOS.BoxViewRenderer
	{
		bool _isInputTransparent;

        /// <summary>
        /// Null whenever the element is not a RoundedBoxView, because the cast uses as.
        /// </summary>
        RoundedBoxView.Forms.Plugin.Abstractions.RoundedBoxView _formControl => Element as RoundedBoxView.Forms.Plugin.Abstractions.RoundedBoxView;

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
		{
			base.OnElementChanged(e);
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

		}
	}
}
