/*
 * Xamarin.Forms macOS renderer that backs a TextToolView with one native TextToolViewControl and
 * forwards the control's events to the element. Finished text entry, a chosen color and a moved
 * text-size slider each call a matching element method. Handlers are detached when an element
 * leaves and attached again for the next one, so each control event reaches the current element
 * once.
 */
using System;
using System.ComponentModel;
using AppKit;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextTool;
using Wellevia.ClientApp.Mac.Helpers.Models;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class TextToolViewRenderer : ViewRenderer<TextToolView, TextToolViewControl>
	{
		public TextToolViewRenderer()
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<TextToolView> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement != null)
			{	// Unsubscribe
				// Detaching here keeps each handler attached only once, since the same control is
				// handed the handlers again below.
				if (Control != null)
                {
                    Control.TextEntryFinished -= Control_TextEntryFinished;
					Control.ColorChosenChanged -= ColorChosen_ValueChanged;
					Control.SliderPositionChanged -= TextSizeSlider_ValueChanged;
				}
			}


			if (e.NewElement != null)
			{	// Subscribe
				// The native control is made only once; later elements reuse it, and the handlers
				// removed for the old element are added again.
				if (Control == null)
				{   // instantiate the native control and assign it to the Control property with
					// the SetNativeControl method
					var textToolViewControl = new TextToolViewControl(e.NewElement);
					SetNativeControl(textToolViewControl);
                    // The view is built after SetNativeControl, from the text model of a view
                    // model that the new element creates.
                    textToolViewControl.CreateView(e.NewElement.CreateTextViewModel().TextCreationModel);
				}

				Control.TextEntryFinished += Control_TextEntryFinished;
				Control.ColorChosenChanged += ColorChosen_ValueChanged;
				Control.SliderPositionChanged += TextSizeSlider_ValueChanged;
			}

		}

        void Control_TextEntryFinished(object sender, EventArgs e)
        {
            // Text is capped at 1000 characters before the element hears of it: a 1200-character
            // entry keeps its first 1000.
            if(Control.TextEntryView.StringValue.Length > 1000)
            {
                Control.TextEntryView.StringValue = Control.TextEntryView.StringValue.Substring(0, 1000);
            }   
            this.Element.CommandTextEditingFinished();
        }

		void ColorChosen_ValueChanged(object sender, ColorChosenArgs e)
		{
			this.Element.AssignTextColor(e.ChosenColor.Color);
		}

		void TextSizeSlider_ValueChanged(object sender, SliderPositionArgs e)
		{
			this.Element.AlternateTextSizeSliderChanged(e.NewPosition);
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			
		}
	}
}
