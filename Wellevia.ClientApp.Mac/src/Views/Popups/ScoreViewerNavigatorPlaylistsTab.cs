/*
 * A tab in the navigator over the score viewer that shows either the list of playlists or the
 * parts of the chosen playlist. It switches between the two content views according to the view
 * model's ViewType. InitializeBindings clears earlier bindings and binds the buttons, the part
 * index and the view type. It then creates the two table sources and binds them to
 * PlaylistsNavigatorTabViewModel. Selecting a row in either table runs the view model's select
 * command, and CurrentPartIndex is pushed back into the parts table's selection. Colours come from
 * the current theme, and the auto-play checkbox takes the viewer's bar colour.
 */
using AppKit;
using MvvmCross.Binding.BindingContext;
using Foundation;
using ObjCRuntime;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Theme;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSource;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Helper;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Serilog;
using SkiaSharp;
using SkiaSharp.Views.Mac;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class ScoreViewerNavigatorPlaylistsTab : BaseViewController
	{
		public ScoreViewerNavigatorPlaylistsTab() : base(nameof(ScoreViewerNavigatorPlaylistsTab))
		{
		}

		/// <summary>
		/// Write-only, serving as a binding target. Setting the row that is already selected does
		/// nothing, so a user's own click is not reselected and scrolled again. SelectRow with
		/// false replaces the selection instead of extending it.
		/// </summary>
		public int CurrentSelectedPartIndex
		{
			set
			{				
				if (selectedPlaylistParts.SelectedRow != value)
				{
					selectedPlaylistParts.SelectRow(value, false);
					selectedPlaylistParts.ScrollRowToVisible(value);
				}
			}
		}
        private PlaylistsNavigatorViewType _viewType;

        /// <summary>
        /// Shows the list of playlists, or the parts of the playlist chosen.
        /// </summary>
        public PlaylistsNavigatorViewType ViewType
        {
            get => _viewType;
            set
            {
                _viewType = value;
                // Any value other than the two known types hides both content views.
                playlistsContent.Hidden = value != PlaylistsNavigatorViewType.Playlists;
                selectedPlaylistContent.Hidden = value != PlaylistsNavigatorViewType.PlaylistContent;
            }
        }

        protected Core.ViewModels.PlaylistsNavigatorTabViewModel TypedViewModel => ViewModel as Core.ViewModels.PlaylistsNavigatorTabViewModel;

        /// <summary>
        /// True only when the view model is a PlaylistsNavigatorTabViewModel.
        /// </summary>
        protected override bool IsToolbarHelpPossiblyVisible => TypedViewModel is PlaylistsNavigatorTabViewModel;

        /// <summary>
        /// The tab shows in the navigator over the viewer: it sets only whether Help shows, and the
        /// window's title and Help's command stay the viewer's.
        /// </summary>
        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            mainWindow.BtnHelp.Hidden = !IsToolbarHelpPossiblyVisible;
        }

        #region Public Methods

        public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			// Runs on each appearance because View.Window is null until the view sits in a window,
			// and nothing is set while it is null.
			PassThroughWindow();
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// The bindings made before are dropped.
		/// </summary>
		private void RemoveBinding()
		{
			this.ClearAllBindings();
		}

		/// <summary>
		/// The tab's window passes the mouse's moves on to its views, so the rows under the pointer
		/// show it.
		/// </summary>
		private void PassThroughWindow()
		{
			if (View.Window != null)
				View.Window.AcceptsMouseMovedEvents = true;
		}

		protected override void InitializeBindings()
		{
			// Clearing first keeps a repeated call from stacking a second set of bindings on the
			// same controls and sources.
			RemoveBinding();
			var bindingSet = this.CreateBindingSet<ScoreViewerNavigatorPlaylistsTab, PlaylistsNavigatorTabViewModel>();

			bindingSet.Bind(autoPlayCheckBox).To(vm => vm.AutoPlayCheckBoxCommand);
			bindingSet.Bind(backBtn).To(vm => vm.BackToPlaylistsCommand);
			bindingSet.Bind(backBtn).To(vm => vm.BackToPlaylistsCommand).WithConversion(new BlinkerBindingConverter());
			bindingSet.Bind(playlists.AssistiveFocus()).For(ViewA11YHelper.A11yIdentifierKey).To(vm => vm.SelectedPlaylistTitle).WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.PlaylistPlaylistsList);

			// Bound by name because a lambda cannot read a property with no getter.
			bindingSet.Bind(this).For(nameof(CurrentSelectedPartIndex)).To(vm => vm.CurrentPartIndex);
			bindingSet.Bind(this).For(s => s.ViewType).To(vm => vm.ViewType);

			bindingSet.Apply();

			// The playlists table gets its items once, here; the parts table gets its items from
			// the PlaylistContent binding below.
			var playlistsSource = new PlaylistsTableSource(playlists, TypedViewModel.Playlists)
			{
				SelectionChangedCommand = TypedViewModel.SelectPlaylistCommand
			};
			playlists.Source = playlistsSource;

			var playlistPartsSource = new PlaylistNavigatorPartsTableSource(selectedPlaylistParts)
			{
				SelectionChangedCommand = TypedViewModel.SelectPartCommand
			};
			selectedPlaylistParts.Source = playlistPartsSource;

			// A second binding set is needed because the table sources are binding targets and
			// exist only from this point. RemoveBinding clears this set together with the first
			// one.
			bindingSet = this.CreateBindingSet<ScoreViewerNavigatorPlaylistsTab, PlaylistsNavigatorTabViewModel>();
			bindingSet.Bind(playlistsSource).For(s => s.CurrentAccessibilityId).To(vm => vm.SelectedPlaylistTitle);

			bindingSet.Bind(playlistPartsSource).For(s => s.CurrentAccessibilityId).To(vm => vm.SelectedPlaylistTitle);
			bindingSet.Bind(playlistPartsSource).For(s => s.CheckBoxCommand).To(vm => vm.AutoPlayCheckBoxCommand);
			bindingSet.Bind(playlistPartsSource).For(s => s.ItemsSource).To(vm => vm.PlaylistContent);

			bindingSet.Apply();


		}

        protected override void SetElementsAppearance()
        {
            base.SetElementsAppearance();
            // Re-reads the current theme, so labels and the skeleton background follow a theme
            // change whenever appearance is set again.
            autoPlayLabel.TextColor = ThemeService.Current.TextColor.ToNSColor();
            selectedPlaylistTitle.TextColor = ThemeService.Current.TextColor.ToNSColor();
            backLabel.TextColor = ThemeService.Current.TextColor.ToNSColor();

            contentSkeletons.Layer.BackgroundColor = ThemeService.Current.BackgroundColor.ToNSColor().CGColor;

        }

        protected override void InitializeCustomViews()
        {
            Log.Information($"-{Constants.ScoreViewerPlaylistsNavigatorNativeInitializationLabel}-");
			var currentBarColorHex = ScoreViewer.App.Settings.BarsColor;
			// The bar colour is stored as a hex string in the viewer's settings and turned into an
			// NSColor for the checkbox.
			var currentBarColor = SKColor.Parse(currentBarColorHex).ToNSColor();

			// The checkbox view takes its container's frame and is added inside that container,
			// drawing the mark and the checked or unchecked images in the bar colour.
			autoPlayCheckBox.AddSubview(new SKImageCheckBox(autoPlayCheckBox.Frame, autoPlayCheckBox, currentBarColor, ClientImagesProvider.GetCheckBoxMarkView(), ClientImagesProvider.GetAutoPlayCheckedImage(), ClientImagesProvider.GetAutoPlayUncheckedImage()));
			// The skeleton placeholders use the theme's secondary background rather than the main
			// one.
			autoPlaySkeleton.Layer.BackgroundColor = ThemeService.Current.SecondaryBackground.ToNSColor().CGColor;
			playlistsSkeleton.Layer.BackgroundColor = ThemeService.Current.SecondaryBackground.ToNSColor().CGColor;
			selectedPlaylistSkeleton.Layer.BackgroundColor = ThemeService.Current.SecondaryBackground.ToNSColor().CGColor;
		}
		#endregion
	}
}
