using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	/// <summary>
	/// Only the base renderer setup runs here.
	/// </summary>
	public class PresetSymbolsViewRenderer : ViewRenderer<PresetSymbolsView, PresetSymbolsViewControl>
	{
		private PresetSymbolsViewControl _control;

		protected override void OnElementChanged(ElementChangedEventArgs<PresetSymbolsView> e)
		{
			base.OnElementChanged(e);
		}
	}
}
