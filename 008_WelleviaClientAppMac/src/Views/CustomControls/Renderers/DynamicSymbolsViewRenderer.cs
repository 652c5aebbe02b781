using Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	/// <summary>
	/// Only the base renderer setup runs here.
	/// </summary>
	public class DynamicSymbolsViewRenderer : ViewRenderer<DynamicSymbolsView, DynamicSymbolsViewControl>
	{
		private DynamicSymbolsViewControl _control;

		protected override void OnElementChanged(ElementChangedEventArgs<DynamicSymbolsView> e)
		{
			base.OnElementChanged(e);
		}
	}
}
