/*
 * Shows a help popup. A web view loads the view model's Url and an image view shows a named banner
 * image. The title and the tutorials control are bound to the view model, and the close button and
 * the tutorials control both run view-model commands.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class HelpPopupView : BasePopupView
	{
		public HelpPopupView() : base(nameof(HelpPopupView))
		{
		}

		protected override ViewWithCommand ViewContent => viewContent;

		private string _url;
		private string _videoTutorialsBannerTextImage;

		/// <summary>
		/// Loads the help page into webView and shows the tutorials banner; the close button runs
		/// the view model's CancelCommand.
		/// </summary>
		protected override void InitializeCustomViews()
		{
			var viewModel = (HelpPopupViewModel)ViewModel;
			// Url and the banner name are read once here, so unlike the bound Title they do not
			// follow later view-model changes.
			_url = viewModel.Url;
			_videoTutorialsBannerTextImage = viewModel.VideoTutorialsBannerTextImage;

			// A null or empty Url skips loading, which leaves the web view blank.
			if (!string.IsNullOrEmpty(_url))
				webView.LoadRequest(new NSUrlRequest(new NSUrl(_url)));

			if (!string.IsNullOrEmpty(_videoTutorialsBannerTextImage))
				imgTutorialsLabel.Image = NSImage.ImageNamed(_videoTutorialsBannerTextImage);

			btnClose.Activated += (sender, e) => viewModel.CancelCommand?.Execute();
		}

		protected override void InitializeBindings()
		{
			var set = this.CreateBindingSet<HelpPopupView, HelpPopupViewModel>();
			set.Bind(lblHelpTitle).For(v => v.StringValue).To(vm => vm.Title);
			set.Bind(btnTutorial).For(v => v.Command).To(vm => vm.OpenTutorialsCommand);
			set.Apply();
		}
	}
}
