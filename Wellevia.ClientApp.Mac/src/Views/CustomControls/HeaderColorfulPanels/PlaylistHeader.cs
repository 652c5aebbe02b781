using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base;

using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	public class PlaylistHeader : BaseHeader
	{
		private bool _hasMusicItems;

		/// <summary>
		/// Whether the playlist has pieces: only then does the header show their count.
		/// </summary>
		public bool HasMusicItems
		{
			get => _hasMusicItems;
			set
			{
				_hasMusicItems = value;
				TotalDuration.Hidden = !value;
			}
		}

		public override void SetUpView()
		{
			Root = new PlaylistHeaderView();
			ImageCover = Root.Content.ImageCover;
			Title = Root.Content.Title;
			TotalDuration = Root.Content.TotalDuration;
			// One constraint object is shared by all three offsets, placing Description 25 points
			// right of the cover.
			TitleOffset = DescriptionOffset = DurationOffset = NSLayoutConstraint.Create(Root.Content.Description, NSLayoutAttribute.Left, NSLayoutRelation.Equal,
																						 Root.Content.ImageCover, NSLayoutAttribute.Right, 1, 25);
			RemoveButton = Root.Content.RemoveButton;
		}

		public override void Bind<THostingView,TViewModel>(THostingView view, TViewModel viewModel)
		{
			var playlistViewModel = (PlaylistViewModel)(IMvxViewModel)viewModel;

			// Null covers are skipped so the previous image stays. Covers get a corner radius of
			// 4.
			playlistViewModel.WhenAnyValue(vm => vm.PlaylistModel.Cover)
							 .Where(cover => cover != null)
							 .SubscribeTo(ImageCover, cover => ImageCover.Image = Extensions.RoundCorners(ImageCover, cover.GetBytes(), 4));
			
			playlistViewModel.WhenAnyValue(vm => vm.PlaylistModel.Title)
							 .Where(name => name != null)
							 .SubscribeTo(Title, name => Title.StringValue = name);

			playlistViewModel.WhenAnyValue(vm => vm.PlaylistModel.Pieces)
							 .SubscribeTo(TotalDuration, totalDuration => TotalDuration.StringValue = $"{totalDuration.MMSSStandardFormatted()}");

			// Updates are applied only after the list has loaded, and the value is read when
			// IsLocallySaved, the list's load or the owner changes; until then the button is hidden.
			RemoveButton.Hidden = true;
			playlistViewModel.WhenAnyValue(vm => vm.IsLocallySaved, vm => vm.ListIsLoaded, vm => vm.IsOwner, (isLocallySaved, listIsLoaded, isOwner) => isLocallySaved)
							 .Where(_ => playlistViewModel.ListIsLoaded)
							 .SubscribeTo(RemoveButton, isLocallySaved =>
							 {
								 RemoveButton.IsLocallySaved = isLocallySaved;
								 RemoveButton.IsFavoriteList = false;
								 RemoveButton.ToolTip = playlistViewModel.PlaylistRemoveTooltip;
								 RemoveButton.Image = ClientApp.Core.Resources.Images.Icons.TrashIcon.ToNSImage();
								 playlistViewModel.RemoveButtonHidden = playlistViewModel.HeaderRemoveButtonHidden;
								 RemoveButton.Hidden =  playlistViewModel.RemoveButtonHidden;
							 });
			// A click deletes the playlist, after the confirmation the edit screen's Delete playlist asks.
			RemoveButton.Activated += (sender, e) => playlistViewModel.DeletePlaylistCommand.Execute(null);
		}
	}
}
