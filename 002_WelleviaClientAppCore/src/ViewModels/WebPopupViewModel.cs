namespace Wellevia.ClientApp.Core.ViewModels
{
    public class WebPopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// The title argument is not stored.
        /// </summary>
        public WebPopupViewModel(string url, string title)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
