/*
 * Shows a publisher's cover, name and a formatted number in a header. SetUpView builds the header
 * layout, takes its cover, title and duration controls, and hides the remove button. No panel or
 * buttons are added. Bind casts the view model to PublisherViewModel and pushes each value change
 * into those controls through reactive subscriptions.
 */
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base;

using AppKit;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	public class PublisherHeader : BaseHeader
	{
		/// <summary>
		/// The frame is passed straight to the base header. Nothing else is set up here.
		/// </summary>
		public PublisherHeader(CoreGraphics.CGRect frameRect) : base(frameRect)
		{
		}

		/// <summary>
		/// The picture the header's background colours are taken from.
		/// </summary>
		public string BackgroundGradient { get; set; }

		public string BackgroundGradientData { get; set; }

		public override void SetUpView()
		{
			Root = new PlaylistHeaderView();
			ImageCover = Root.Content.ImageCover;
			Title = Root.Content.Title;
			TotalDuration = Root.Content.TotalDuration;
			// A single constraint object serves as all three offsets. It sets Description 25
			// points to the right of the cover.
			TitleOffset = DescriptionOffset = DurationOffset = NSLayoutConstraint.Create(Root.Content.Description, NSLayoutAttribute.Left, NSLayoutRelation.Equal,
																						 Root.Content.ImageCover, NSLayoutAttribute.Right, 1, 25);

			// This header never shows a remove button.
			RemoveButton.Hidden = true;
		}

		public override void Bind<THostingView,TViewModel>(THostingView view, TViewModel viewModel)
		{
			// Any view model other than PublisherViewModel makes this cast throw.
			var publisherViewModel = (PublisherViewModel)(IMvxViewModel)viewModel;

			// Null covers are skipped, so the previous image stays. Publisher covers get a corner
			// radius of 8.
			publisherViewModel.WhenAnyValue(vm => vm.Publisher.CoverImage)
							  .Where(image => image != null)
							  .SubscribeTo(ImageCover, image => ImageCover.Image = Extensions.RoundCorners(ImageCover, image.GetBytes(), 8));

			// Null names are skipped, so the title keeps its last value.
			publisherViewModel.WhenAnyValue(vm => vm.Publisher.Name)
							  .Where(name => name != null)
							  .SubscribeTo(Title, name => Title.StringValue = name);

			// Shows the duration as whole seconds in at least two digits, so 5 000 ms gives "05"
			// and 125 000 ms gives "125".
			publisherViewModel.WhenAnyValue(vm => vm.Publisher.Followers)
							  .SubscribeTo(TotalDuration, totalDurationInMs => TotalDuration.StringValue = $"{(ulong)totalDurationInMs.ToTimeSpan().TotalSeconds:00}");
		}
	}
}
