using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PresetSymbolsView), typeof(Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.PresetSymbolsViewRenderer))]

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	/// <summary>
	/// Hosts the native preset symbol panel, loaded from its nib, over the view model the element is bound to.
	/// </summary>
	public class PresetSymbolsViewRenderer : ViewRenderer<PresetSymbolsView, PresetSymbolsViewControl>
	{
		private PresetSymbolsViewControl _control;

		protected override void OnElementChanged(ElementChangedEventArgs<PresetSymbolsView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && _control == null)
			{
				_control = new PresetSymbolsViewControl(System.IntPtr.Zero);
				NSBundle.MainBundle.LoadNibNamed(nameof(PresetSymbolsViewControl), _control, out _);
				SetNativeControl(_control);
			}
			if (_control != null)
				_control.DataContext = e.NewElement?.BindingContext;
		}
	}
}
