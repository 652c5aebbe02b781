using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: Xamarin.Forms.ExportRenderer(typeof(DynamicSymbolsView), typeof(Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.DynamicSymbolsViewRenderer))]

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	/// <summary>
	/// Hosts the native dynamic symbol menu, loaded from its nib and set up over the view model the element is bound to.
	/// </summary>
	public class DynamicSymbolsViewRenderer : ViewRenderer<DynamicSymbolsView, DynamicSymbolsViewControl>
	{
		private DynamicSymbolsViewControl _control;

		protected override void OnElementChanged(ElementChangedEventArgs<DynamicSymbolsView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && _control == null)
			{
				_control = new DynamicSymbolsViewControl(System.IntPtr.Zero);
				NSBundle.MainBundle.LoadNibNamed(nameof(DynamicSymbolsViewControl), _control, out _);
				_control.DataContext = e.NewElement.BindingContext;
				_control.Initialize();
				SetNativeControl(_control);
			}
		}
	}
}
