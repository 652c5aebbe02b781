using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base;

using AppKit;
using Com.Wellevia.App.Mac;
using Com.Wellevia.App.Mac.Utils;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions.Kda;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	public class PublisherHeader : BaseHeader
	{
		public override void SetUpView()
		{
			Root = new PlaylistHeaderView();
			ImageCover = Root.Content.ImageCover;
			Title = Root.Content.Title;
			TotalDuration = Root.Content.TotalDuration;
			TitleOffset = DescriptionOffset = DurationOffset = NSLayoutConstraint.Create(Root.Content.Description, NSLayoutAttribute.Left, NSLayoutRelation.Equal,
																						 Root.Content.ImageCover, NSLayoutAttribute.Right, 1, 25);

			// This header never shows a remove button.
			RemoveButton.Hidden = true;
		}

		public override void Bind<THostingView,TViewModel>(THostingView view, TViewModel viewModel)
		{
			var publisherViewModel = (PublisherDetailsPageViewModel)viewModel;

			publisherViewModel.WhenAnyValue(vm => vm.Publisher.Image)
							  .Where(image => image != null)
							  .SubscribeTo(ImageCover, image => ImageCover.Image = Extensions.RoundCorners(ImageCover, image.GetBytes(), 8));

			publisherViewModel.WhenAnyValue(vm => vm.Publisher.Name)
							  .Where(name => name != null)
							  .SubscribeTo(Title, name => Title.StringValue = name);

			// Shows the duration as whole seconds in at least two digits, so 5 000 ms gives "05"
			// and 125 000 ms gives "125".
			publisherViewModel.WhenAnyValue(vm => vm.Publisher.TotalDurationInMs)
							  .SubscribeTo(TotalDuration, totalDurationInMs => TotalDuration.StringValue = $"{(ulong)totalDurationInMs.ToTimeSpan().TotalSeconds:00}");
		}
	}
}
