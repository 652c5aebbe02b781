using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// Joins the multi purpose tool bar to the page it works on.
    /// </summary>
    public class MultiPurposeToolBinding
    {
        public MultiPurposeToolBinding(View toolbar, Page page)
        {
            Toolbar = toolbar;
            Page = page;
        }

        public View Toolbar { get; }

        public Page Page { get; }
    }
}
