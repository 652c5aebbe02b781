// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the view controller that hosts a Forms page. Each visual
// element of the page gets its exported renderer or a plain renderer view (nested as the elements are), so Forms lays them out and their
// platform effects attach; the page is laid out to the controller's view size (the screen size while the view has
// none) and told when it appears and disappears; released, it lets the page go.
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Xamarin.Forms.Platform.MacOS
{
	public class PageRenderer : NSViewController, IEffectControlProvider, IRegisterable
	{
		private readonly Dictionary<Element, IVisualElementRenderer> _renderers = new Dictionary<Element, IVisualElementRenderer>();

		public VisualElement Element { get; private set; }

		public void SetElement(VisualElement element)
		{
			var oldElement = Element;
			if (oldElement != null)
			{
				oldElement.DescendantAdded -= OnDescendantAdded;
				oldElement.DescendantRemoved -= OnDescendantRemoved;
				((IElementController)oldElement).EffectControlProvider = null;
				foreach (var renderer in _renderers.Values)
				{
					renderer.NativeView.RemoveFromSuperview();
					renderer.NativeView.Dispose();
				}
				_renderers.Clear();
			}

			Element = element;
			if (element != null)
			{
				element.IsPlatformEnabled = true;
				foreach (var child in ((IElementController)element).LogicalChildren)
					AddRenderers(child);
				element.DescendantAdded += OnDescendantAdded;
				element.DescendantRemoved += OnDescendantRemoved;
			}
			OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
			if (element != null)
				((IElementController)element).EffectControlProvider = this;
			LayoutPage();
		}

		protected virtual void OnElementChanged(VisualElementChangedEventArgs e)
		{
		}

		public override void ViewDidLayout()
		{
			base.ViewDidLayout();
			LayoutPage();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			LayoutPage();
			((IPageController)(Element as Page))?.SendAppearing();
		}

		public override void ViewDidDisappear()
		{
			base.ViewDidDisappear();
			((IPageController)(Element as Page))?.SendDisappearing();
		}

		void IEffectControlProvider.RegisterEffect(Effect effect)
		{
			if (effect is PlatformEffect platformEffect)
			{
				platformEffect.SetContainer(View);
				platformEffect.SetControl(View);
			}
		}

		private void AddRenderers(Element element)
		{
			AddRenderer(element);
			foreach (var child in ((IElementController)element).LogicalChildren)
				AddRenderers(child);
		}

		/// <summary>
		/// The element's renderer view goes into its parent's renderer view (the page's view at the top), below the view of the next
		/// sibling that has one, so the native views keep the order of the Forms children (a child inserted at the start goes at the bottom).
		/// </summary>
		private void AddRenderer(Element element)
		{
			if (!(element is VisualElement visualElement) || _renderers.ContainsKey(element))
				return;

			// The renderer exported for the element's type, or the plain one.
			var renderer = Xamarin.Forms.Internals.Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element) ?? new VisualElementRenderer<VisualElement>();
			renderer.SetElement(visualElement);
			_renderers[element] = renderer;
			var parentView = element.Parent != null && _renderers.TryGetValue(element.Parent, out var parentRenderer) ? parentRenderer.NativeView : View;
			var next = element.Parent == null ? null : ((IElementController)element.Parent).LogicalChildren.SkipWhile(child => child != element).Skip(1)
				.Select(child => _renderers.TryGetValue(child, out var sibling) ? sibling.NativeView : null).FirstOrDefault(view => view?.Superview == parentView);
			parentView.AddSubview(renderer.NativeView, next == null ? NSWindowOrderingMode.Above : NSWindowOrderingMode.Below, next);
		}

		private void OnDescendantAdded(object sender, ElementEventArgs e) => AddRenderer(e.Element);

		private void OnDescendantRemoved(object sender, ElementEventArgs e)
		{
			if (_renderers.TryGetValue(e.Element, out var renderer))
			{
				_renderers.Remove(e.Element);
				renderer.NativeView.RemoveFromSuperview();
				renderer.NativeView.Dispose();
			}
		}

		/// <summary>A released renderer lets its page go (its renderers and effects with it).</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && Element != null)
				SetElement(null);
			base.Dispose(disposing);
		}

		private void LayoutPage()
		{
			if (Element == null)
				return;

			var bounds = View.Bounds;
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				var screen = Device.Info.ScaledScreenSize;
				View.Frame = new CGRect(0, 0, screen.Width, screen.Height);
				bounds = View.Bounds;
			}
			Element.Layout(new Rectangle(0, 0, bounds.Width, bounds.Height));
		}
	}
}
