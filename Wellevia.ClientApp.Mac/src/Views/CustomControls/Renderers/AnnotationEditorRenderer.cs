/*
 * Connects a native editor to the annotation layer being edited. When an element is attached, it
 * hands that layer to the scores presenter, copies each text change into the layer's name, and
 * moves keyboard focus when the element asks for it.
 */
using System;
using Com.Wellevia.App.Mac.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class AnnotationEditorRenderer : EditorRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement == null)
				return;

			// The binding context must be a WelleviaPrimaryColoredPageViewModel, otherwise this
			// cast throws.
			var content = (WelleviaPrimaryColoredPageViewModel)Element.BindingContext;
			content.BaseAddEditAnnotationLayerFlyoutViewModel.Scores.SetPresenter(content.EditedAnnotationLayer);

			// Removing the handler before adding it keeps a single subscription when the element
			// changes on the same control.
			Control.Changed -= AnnotationEditorRenderer_Changed;
			Control.Changed += AnnotationEditorRenderer_Changed;

			e.NewElement.FocusChangeRequested -= Handle_FocusChangeRequested;
			e.NewElement.FocusChangeRequested += Handle_FocusChangeRequested;
		}

		private void AnnotationEditorRenderer_Changed(object sender, EventArgs e)
		{
			var content = (WelleviaPrimaryColoredPageViewModel)Element.BindingContext;
			content.EditedAnnotationLayer.Name = Control.StringValue;
		}

		private void Handle_FocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
			if (e.Focus)
			{
				Control?.Window?.MakeFirstResponder(Control);
			}
			else
			{
				// Passing null makes the window itself first responder, so the text field loses
				// focus.
				Control?.Window?.MakeFirstResponder(null);
			}
		}
	}
}
