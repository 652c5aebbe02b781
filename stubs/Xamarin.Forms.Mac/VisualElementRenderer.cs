// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the base of the renderers, an NSView that holds a Forms
// element, follows its bounds and visibility (and lets clicks through while it is input transparent), and tells subclasses of element and property changes. Effects added to the element are
// attached to this view.
using System.ComponentModel;
using AppKit;
using CoreGraphics;

namespace Xamarin.Forms.Platform.MacOS
{
	public class VisualElementRenderer<TElement> : NSView, IEffectControlProvider, IVisualElementRenderer where TElement : VisualElement
	{
		public TElement Element { get; private set; }

		public NSView NativeView => this;

		public void SetElement(VisualElement element)
		{
			var oldElement = Element;
			if (oldElement != null)
			{
				oldElement.PropertyChanged -= OnElementPropertyChanged;
				((IElementController)oldElement).EffectControlProvider = null;
			}

			Element = (TElement)element;
			if (Element != null)
			{
				Element.PropertyChanged += OnElementPropertyChanged;
				Element.IsPlatformEnabled = true;
				UpdateFrame();
				Hidden = !Element.IsVisible;
			}

			OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));

			if (Element != null)
				((IElementController)Element).EffectControlProvider = this;
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == VisualElement.XProperty.PropertyName || e.PropertyName == VisualElement.YProperty.PropertyName
				|| e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName)
				UpdateFrame();
			if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
				Hidden = !Element.IsVisible;
		}

		/// <summary>An input transparent element takes no clicks: the hit test passes through it (and its children) to the views below.</summary>
		public override NSView HitTest(CGPoint aPoint) => Element != null && Element.InputTransparent ? null : base.HitTest(aPoint);

		/// <summary>The native control an effect works on: the view itself (view renderers hand on their control).</summary>
		protected virtual NSView EffectControl => this;

		void IEffectControlProvider.RegisterEffect(Effect effect)
		{
			if (effect is PlatformEffect platformEffect)
			{
				platformEffect.SetContainer(this);
				platformEffect.SetControl(EffectControl);
			}
		}

		private void UpdateFrame()
		{
			if (Element.Width >= 0 && Element.Height >= 0)
				Frame = new CGRect(Element.X, Element.Y, Element.Width, Element.Height);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Element != null)
				SetElement(null);
			base.Dispose(disposing);
		}
	}
}
