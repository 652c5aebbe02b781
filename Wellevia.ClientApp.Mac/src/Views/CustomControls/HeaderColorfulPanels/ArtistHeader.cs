/*
 * Builds the header shown above an artist page. SetUpView creates the header layout and takes its
 * cover, title and duration controls. It hides the remove button and adds a description panel with
 * a Follow button. Bind casts the view model to ArtistViewModel, subscribes those controls to its
 * cover, name, description and follower values, and attaches the view model's commands. Bind
 * writes to the controls that SetUpView assigns, so SetUpView has to run first.
 */
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base;

using AppKit;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	public class ArtistHeader : BaseHeader
	{
		public override void SetUpView()
		{
			Root = new PlaylistHeaderView();
			ImageCover = Root.Content.ImageCover;
			Title = Root.Content.Title;
			TotalDuration = Root.Content.TotalDuration;
			// A single constraint object serves as all three offsets. It sets Description's left
			// edge 25 points from the cover's right edge.
			TitleOffset = DescriptionOffset = DurationOffset = NSLayoutConstraint.Create(Root.Content.Description, NSLayoutAttribute.Left, NSLayoutRelation.Equal,
																						 Root.Content.ImageCover, NSLayoutAttribute.Right, 1, 25);

			// This header never shows a remove button.
			RemoveButton.Hidden = true;

			// Its panel holds the Follow button and the biography's "more" area.
			var panel = new DescriptionColorfulPanelView();
			panel.MoreSectionLbl.StringValue = AppResource.ExtandableTextView_More;
			AddSubview(panel);
			Content = panel;
			ActivateButtons(DescriptionColorfulPanelView.ButtonType.Follow);
		}

		public override void Bind<THostingView,TViewModel>(THostingView view, TViewModel viewModel)
		{
			// The cast goes through IMvxViewModel so that the generic TViewModel can convert. Any
			// view model other than ArtistViewModel throws here.
			var artistViewModel = (ArtistViewModel)(IMvxViewModel)viewModel;

			// Null images are filtered out, so the last cover stays. New covers get rounded
			// corners of radius 4.
			artistViewModel.WhenAnyValue(vm => vm.Artist.CoverImage)
						   .Where(image => image != null)
						   .SubscribeTo(ImageCover, image => ImageCover.Image = Extensions.RoundCorners(ImageCover, image.GetBytes(), 4));
			
			// Null names are skipped, so the title keeps its previous text.
			artistViewModel.WhenAnyValue(vm => vm.Artist.Name)
						   .Where(name => name != null)
						   .SubscribeTo(Title, name => Title.StringValue = name);

			artistViewModel.WhenAnyValue(vm => vm.Description)
						   .Where(description => description != null)
						   .SubscribeTo(Description, description => Description.StringValue = description);

			// Shows the count of followers, such as "121 Followers".
			artistViewModel.WhenAnyValue(vm => vm.Followers)
						   .SubscribeTo(TotalDuration, followers => TotalDuration.StringValue = followers);

			// Follow follows the artist; the "more" area opens the biography.
			ActivatedButtons[DescriptionColorfulPanelView.ButtonType.Follow].Command = artistViewModel.FollowCommand;
			MoreSectionClickArea.Command = artistViewModel.ShowBioCommand;
		}
	}
}
