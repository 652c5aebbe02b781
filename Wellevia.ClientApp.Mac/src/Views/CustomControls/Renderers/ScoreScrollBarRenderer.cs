/*
 * Draws a scroll bar's thumb as a rounded native layer in the element's bar color. It also keeps a
 * local copy of the element's input transparency up to date.
 */
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using ContentView = Xamarin.Forms.ContentView;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class ScoreScrollBarRenderer : VisualElementRenderer<ContentView>
	{
		private bool _isInputTransparent;

		protected override void OnElementChanged(ElementChangedEventArgs<ContentView> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				// The element must be a ScoreScrollBar; otherwise this cast throws.
				var color = ((ScoreScrollBar)e.NewElement).BarColor.ToCGColor();
				// The thumb is 8 by 30 points, inset 2 points from the left. A corner radius of 4,
				// half its width, rounds its ends fully.
				var nsView = new NSView(new CGRect(x: 2, y: 0, width: 8, height: 30))
							 {
								 WantsLayer = true
							 };
				nsView.Layer.BackgroundColor = color;
				nsView.Layer.CornerRadius = 4;
				AddSubview(nsView);

				_isInputTransparent = e.NewElement.InputTransparent;
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == nameof(ScoreScrollBar.InputTransparent))
			{
				_isInputTransparent = Element.InputTransparent;
			}
		}
	}

}
