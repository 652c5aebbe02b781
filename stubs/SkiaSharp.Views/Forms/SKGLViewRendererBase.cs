// Stand-in for SkiaSharp.Views.Forms (not served): the base of Mac renderers of a Forms SKGLView; it creates the native
// view and asks the subclass to set up its render loop when the view has one (oneShot: a single redraw).
using System;
using System.ComponentModel;
using Xamarin.Forms.Platform.MacOS;

namespace SkiaSharp.Views.Forms
{
	public abstract class SKGLViewRendererBase<TFormsView, TNativeView> : ViewRenderer<TFormsView, TNativeView>
		where TFormsView : SKGLView
		where TNativeView : SkiaSharp.Views.Mac.SKGLView
	{
		protected override void OnElementChanged(ElementChangedEventArgs<TFormsView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;

			if (Control == null)
				SetNativeControl((TNativeView)Activator.CreateInstance(typeof(TNativeView)));
			SetupRenderLoop(!e.NewElement.HasRenderLoop);
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == SKGLView.HasRenderLoopProperty.PropertyName)
				SetupRenderLoop(!Element.HasRenderLoop);
		}

		/// <summary>The Forms view runs its own paint loop here; subclasses drive the native view.</summary>
		protected virtual void SetupRenderLoop(bool oneShot)
		{
		}
	}
}
