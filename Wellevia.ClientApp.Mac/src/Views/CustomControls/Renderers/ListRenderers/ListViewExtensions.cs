using KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Xamarin.Forms;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.ListRenderers
{
    /// <summary>
    /// What a list of the score viewer belongs to.
    /// </summary>
    public static class ListViewExtensions
    {
        /// <summary>
        /// The view state of the score view the list sits in; null for a list outside one.
        /// </summary>
        public static IKdaViewState HasKdaViewState(this ListView listView)
        {
            Element element = listView;
            while (element != null && !(element is KdaView))
                element = element.Parent;
            return (element as KdaView)?.ViewState;
        }
    }
}
