namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class HelpPopupView : BasePopupView
	{
		/// <summary>
		/// Page address loaded into webView.
		/// </summary>
		private string _url;
		private string _videoTutorialsBannerTextImage;
	}
}
