/*
 * Hosts a score viewer page built entirely in code. A KdaView renders the open score's pages, a
 * TouchManipulationProcessor turns raw touches into taps, swipes, pans and matrix changes, and an
 * AnnotationCanvas kept on the page's view model draws annotations over the score.
 * InitializeComponent creates every view, joins their events and registers the page in the
 * MvvmCross container as IScoreContext and IScorePageData, so tools read the score, its pages and
 * the render matrix through it. OpenScore fills the score from an IScoreDatasource and the layers
 * from an IBookmarkManager, then sets _isPageReady, which deferred navigation waits for.
 * Navigation mode swaps in a fresh KdaView and other tap handlers until CloseNavigationMode
 * reverses them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using KdaViewer;
using MvvmCross;
using Wellevia.ClientApp.Core.Models;
using KdaViewer.Models;
using Wellevia.Shared.Analytics;
using Wellevia.ClientApp.Core.Data;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.ClientApp.Core.Platform;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Analytics;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.ScoreViewer.AnnotationCache;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Extensions;
using Wellevia.ClientApp.ScoreViewer.Helpers;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Services.HotSpots;
using Wellevia.ClientApp.ScoreViewer.Services.Repositories;
using Wellevia.ClientApp.ScoreViewer.Services.Repositories.Bookmarks;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Tools;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Wellevia.DynamicSymbols;
using Wellevia.Shared;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PointF = System.Drawing.PointF;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScorePage : ContentPage, IScorePage, IScoreContext, IScorePageData, IToolManager, ILassoHost
    {
        /// <summary>
        /// Reads the view model from BindingContext. InitializeComponent sets BindingContext to
        /// _viewModelCopy, so both normally name one instance. This property turns null if
        /// BindingContext is replaced by an object of another type; _viewModelCopy does not.
        /// </summary>
        private ScorePageViewModel ViewModel => BindingContext as ScorePageViewModel;

        /// <summary>
        /// The constructor's own view model instance. InitializeComponent reads its
        /// AnnotationViewModel and stores the AnnotationCanvas on it, so it must be assigned before
        /// InitializeComponent runs.
        /// </summary>
        private readonly ScorePageViewModel _viewModelCopy;
        /// <summary>
        /// Gates only the Dispatcher key-down registration in RegisterEventHandlers and
        /// UnregisterEventHandlers. While it is true, those two calls are skipped, and the other
        /// handlers are still joined and dropped as usual.
        /// </summary>
        private bool _disposed = false;

        public ScorePage()
        {
            var viewModel = new ScorePageViewModel();
            _viewModelCopy = viewModel;

            // Builds every view and field the following lines use (KdaView, the navigator, the
            // palette, the gesture processor) and sets BindingContext, so no line above this one
            // may touch them.
            InitializeComponent();
            // The page is the lasso host that the tools reach through ToolManager; Redo resets the
            // lasso through this same reference.
            ToolManager.CurrentLassoHost = this;

            // This binding names no Source, so it resolves against BindingContext (the view model
            // set in InitializeComponent) and follows its IsLoading, which OpenScore raises while
            // a score loads.
            this.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
            // These two bindings name the view model as Source and are TwoWay, so overlay flags
            // written on the page flow back into the view model's NavigationLabelsVisible and
            // NavigationAreasVisible.
            this.SetBinding(NavigationHintOverlay.NavigationLabelsVisibleProperty, new Binding("NavigationLabelsVisible", BindingMode.TwoWay) { Source = viewModel });
            this.SetBinding(NavigationHintOverlay.NavigationAreasVisibleProperty, new Binding("NavigationAreasVisible", BindingMode.TwoWay) { Source = viewModel });

            this.SetBinding(IsVisibleProperty, new Binding("IsScorePageVisible")); 
            // HasToolbarOffsetProperty's change callback turns this flag into top padding. The
            // padding equals TopNavBarHeight when HasNavBarOffset is true and 0 otherwise.
            this.SetBinding(HasToolbarOffsetProperty, new Binding("HasNavBarOffset"));
            
            // The first view state takes the shared background style as ComfortReading. The
            // background style handler joined in RegisterEventHandlers keeps it in step
            // afterwards.
            var kdaViewState = new KdaViewState { ComfortReading = Audiveris.GetInstance().BackgroundStyle };
            // Mode changes of this view state reach ShowNavigationHintsOnFullView, which shows the
            // hints only on a zoom out to full width in Hints mode.
            kdaViewState.NavigationModeStateChanged +=ShowNavigationHintsOnFullView;
            KdaView.ViewState = kdaViewState;
            // Size changes re-run the gesture processor's sizing and refresh the hit-test bounds.
            // This handler is joined to the view present now; the KdaView setter does not carry it
            // over to a view assigned later.
            KdaView.SizeChanged += ScorePage_SizeChanged;

            viewModel.OnRestore(false);

            // RegisterEventHandlers reads ViewModel's commands without a null check, so it relies
            // on BindingContext already holding the view model.
            RegisterEventHandlers();
        }

        private bool _lockScroll;
        /// <summary>
        /// Write-only. The value is kept in _lockScroll and pushed to the palette and the
        /// navigator, which each hold their own copy. OnRestore writes _lockScroll back through
        /// here to push it to both again.
        /// </summary>
        private bool LockScroll
        {
            set
            {
                _lockScroll = value;
                _paletteView.LockScroll = value;
                _navigatorView.LockScroll = value;
            }
        }

        private bool _isLassoTooltipVisible;
        /// <summary>
        /// Hiding the tooltip also hides the text-entry checkmark, unless a finished text entry is
        /// pending. In that case the pending flag is consumed and the checkmark stays for that one
        /// hide. Example: with pending true, setting false clears the flag and keeps the checkmark;
        /// the next set to false hides it.
        /// </summary>
        public bool IsLassoTooltipVisible
        {
            get => _isLassoTooltipVisible;
            set
            {
                _isLassoTooltipVisible = value;
                if (!value)
                {
                    if (!_isTextEntryFinishedPending)
                        HideCheckmarkAnimation();
                    else
                        _isTextEntryFinishedPending = false;
                }
            }
        }

        /// <summary>
        /// Returns without doing anything while the parent AnimationSpriteView is still animating.
        /// A page whose parent is not such a view goes on, because the as gives null and null ??
        /// false is false.
        /// </summary>
        public void OnRestore(bool isNavigationMode)
        {
            if ((Parent as AnimationSpriteView)?.AnimationIsRunning ?? false)
                return;

            //reaction button is shown if e.g the user navigates back to the page.
            _instrumentReactionView.ShowPop();
            _paletteView.Position = AnnotationPalette.Closed;
            if (AnnotationsEnabled)
            {
                // The annotation setup toolbar returns on each restore until
                // KdaViewState.SetupToolbarEverClosed is set. That flag is read through the type,
                // so it is shared by every page.
                _setupAnnotationsToolbarOverlay.IsVisible = !KdaViewState.SetupToolbarEverClosed;
            }
            //scrollHandle seems to be not movable after navigation, therefore setting back LockScroll value to
            //last value. (Issue only with multiple views of scorePage, not first instance).
            LockScroll = _lockScroll;
            // RegisterEventHandlers drops the earlier subscriptions first, so a restore on a page
            // that kept its handlers does not join them twice.
            RegisterEventHandlers();
        }

        /// <summary>
        /// Drops the touch, key, swipe, background and autoplay handlers; OnRestore or OnAppearing
        /// joins them again.
        /// </summary>
        public void ReleasePageFocus()
        {
            UnregisterEventHandlers();
        }

        /// <summary>
        /// Event handler for tapping on the next annotation button
        /// </summary>
        public void NextPageAnnotationTapped(object sender, EventArgs e)
        {
            // Annotation stepping only runs once the layer manager holds bookmarks; with none
            // loaded, the tap does nothing.
            if (!AnnotationLayerManager.BookmarksIsNull)
            {
                AnnotationLayerManager.NextPageAnnotation();
            }
        }

        /// <summary>
        /// Event handler for tapping on the previous annotation button
        /// </summary>
        public void PrevPageAnnotationTapped(object sender, EventArgs e)
        {
            if (!AnnotationLayerManager.BookmarksIsNull)
            {
                AnnotationLayerManager.PreviousPageAnnotation();
            }
        }

        /// <summary>
        /// Resets all model data making page ready for being reused, e.g. when navigating back in pool.
        /// </summary>
        public void ClearState()
        {
            // Clearing _isPageReady makes every InvokeWhenPageReady call from now on wait until
            // OpenScore or Navigation_Mode_Tapped sets it again.
            _isPageReady = false;
            _viewModelCopy.OnSwitched();
            _titleBar.InViewerMode = true;
            _bookmarkControl.HideAll();
            HideNavigationHints();
            HideAllNavigationHints();
        }

        /// <summary>
        /// Discards any ViewModel that could exist for the non navigation mode PopUp.
        /// </summary>
        public void ForceHideHelpButton()
        {
            // ViewModel is read with ?., so the overlay options reset is skipped when
            // BindingContext is not the view model; the banner handler is dropped in either case.
            ViewModel?.ResetOverlayOptionsViewModel();
            _autoPlayBanner.AutoPlayBannerNextTapped -= AutoPlayBannerNextTapHandler;
        }

        /// <summary>
        /// External called when the page is appearing.
        /// </summary>
        public void OnAppearingExternal()
        {
            // Calls the override directly, so the render view's PaintSurface and the page handlers
            // are joined as on a framework appearance. Calls must alternate with
            // OnDisappearingExternal, because each call joins the banner handler and PaintSurface
            // once more.
            OnAppearing();
            //We build the AutoPlayBanner once. It is necessary when pageChange is initiated by autoplay.
            _autoPlayBanner.AutoPlayBannerNextTapped += AutoPlayBannerNextTapHandler;
        }


        /// <summary>
        /// External called when the page is disappearing.
        /// </summary>
        public void OnDisappearingExternal()
        {
            // Mirror of OnAppearingExternal: the same PaintSurface, page and banner subscriptions
            // are dropped.
            OnDisappearing();
            _autoPlayBanner.AutoPlayBannerNextTapped -= AutoPlayBannerNextTapHandler;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The render view can be absent. Then OnPaintSurface is not joined here, and
            // FullyRendered and the hit-test bounds wait for a later join, such as the one
            // HideAnnotatonLayers or Navigation_Mode_Tapped makes.
            if (KdaView.RenderView != null)
                KdaView.RenderView.PaintSurface += OnPaintSurface;
            RegisterEventHandlers();
            // Each appearance unlocks scrolling of the palette and navigator, whatever OnRestore
            // last pushed.
            this.LockScroll = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (KdaView.RenderView != null)
                KdaView.RenderView.PaintSurface -= OnPaintSurface;
            UnregisterEventHandlers();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The size is published to the shared EnvironmentInfoStore before the toolbars are
            // laid out, so layout code reading the store sees the new size.
            Utils.EnvironmentInfoStore.PageSize = new Size(width, height);
            SetLayoutBounds(width, height);
            UpdateBookmarkToolBounds(width, height);
            // LayoutChanged is raised only after the toolbars and bookmark bounds are updated, so
            // listeners read the new layout.
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RegisterEventHandlers()
        {
            // Registration runs from the constructor, OnRestore and OnAppearing: the handlers of an
            // earlier run are dropped first, so a touch reaches the tools once.
            UnregisterEventHandlers();
            // The key-down handler is only touched while not disposed.
            if(!_disposed) 
                Dispatcher.RegisterKeyDownEvent(OnKeyPressAction);

            // Every += in this method has a matching -= in UnregisterEventHandlers. The navigator
            // commands below are plain assignments and are simply overwritten on the next
            // registration.
            _matrixProcessor.LongTouchEffectAction += OnLongTouchEffectAction;
            _matrixProcessor.TouchEffectAction += OnTouchEffectAction;
            KdaView.BackgroundStyleChanged += AudiverisOnBackgroundStyleChanged;
            _matrixProcessor.Swiped += MatrixProcessorOnSwiped;
            // The navigator's commands are copied from the view model on each registration, so it
            // runs the commands of whichever view model BindingContext holds at that moment.
            // ViewModel is dereferenced here and at the AutoplayStatusChanged line without a null
            // check.
            _navigatorView.AutoPlayAdvanceCommand = ViewModel.AutoPlayAdvanceCommand;
            _navigatorView.AutoPlayAdvanceSettingsCommand = ViewModel.AutoPlayAdvanceSettingsCommand;
            _navigatorView.ShareCommand = ViewModel.AutoPlayAdvanceShareCommand;
            _navigatorView.AutoPlayAdvanceDurationCommand = ViewModel.AutoPlayAdvanceDurationCommand;
            _navigatorView.AutoPlayAdvanceCountInActivatedCommand = ViewModel.AutoPlayAdvanceCountInActivatedCommand;
            _navigatorView.AutoPlayAdvanceJumpRepeatCommand = ViewModel.AutoPlayAdvanceJumpRepeatCommand;
            _navigatorView.AutoPlayAdvancePageTurningEffectCommand = ViewModel.AutoPlayAdvancePageTurningEffectCommand;
            ViewModel.AutoplayStatusChanged += NavigatorAutoplayHandler;
            // The two-finger double tap (one-time autoplay) is joined here. ConfigureNavModeUI
            // drops it when the navigation mode ends, so it returns only at the next registration.
            _matrixProcessor.TwoFingersDoubleTapped += _matrixProcessor_TwoFingersDoubleTapped;
            // For the first time (first tab), its value its not read before tapping the navigation button.
            _navigatorView.JumpRepeatChecked = App.Settings.AutoPlayJumpRepeat;
        }

        /// <summary>
        /// Escape first leaves the navigation mode; otherwise it closes an open augmented video
        /// tool. An event already handled elsewhere is left alone, and an Escape that matches
        /// neither case stays unhandled.
        /// </summary>
        private void OnEscapeKeyPressed(KeyPressEventArgs e)
        {
            if (e.Handled) return;
            if (NavModeActive)
            {
                // Takes the same path as the back button: in score overview mode the score closes
                // as well, then the navigation mode ends.
                BackButtonNavBar_Tapped(null,null);
                e.Handled = true;
            }
            else if (_augmentedVideoTool.IsOpen)
            {
                // Stopping playback, unchecking the toggle and collapsing the control bar together
                // return the video tool to its closed look.
                _augmentedVideoTool.Stop();
                _augmentedVideoToggle.IsChecked = false;
                _augmentedVideoTool.IsControlBarCollapsed = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Delete acts only while the bottom text tool shows. The entry is finished first
        /// (checkmark hidden, pending flag cleared), then its text is deleted and the palette
        /// restored.
        /// </summary>
        private void OnDeleteKeyPressed(KeyPressEventArgs e){
            if (!_bottomTextToolView.IsVisible) return;
            FinishedTextEntry();
            OnDeleteTextEntry();
            e.Handled = true;
        }
        

        private void ScorePage_SizeChanged(object sender, EventArgs e)
        {
            // The processor resizes before the surface is invalidated, so the repaint and the
            // OnPaintSurface that follows use the new size. The bounds recomputed at the end feed
            // the tap hit-tests.
            _matrixProcessor.SizeChanged();
            KdaView.RenderView.InvalidateSurface();

            //As _matrixProcessor_ManipulationCompleted is not called after orientation changed
            //we should redo translation and then calculate HotSpots
            TranslateNavigationArea();
            UpdateNavigationAreas();
        }

        private void UnregisterEventHandlers()
        {
            _matrixProcessor.LongTouchEffectAction -= OnLongTouchEffectAction;
            _matrixProcessor.TouchEffectAction -= OnTouchEffectAction;
            KdaView.BackgroundStyleChanged -= AudiverisOnBackgroundStyleChanged;
            // LongTouchReleased is joined only by ShowLassoTooltip, not by RegisterEventHandlers.
            // Dropping it here ends the lasso's release handling whenever the page loses focus.
            _matrixProcessor.LongTouchReleased -= _matrixProcessor_LongTouchReleased;
            _matrixProcessor.Swiped -= MatrixProcessorOnSwiped;
            if(!_disposed)
                Dispatcher.UnregisterKeyDownEvent(OnKeyPressAction);
            ViewModel.AutoplayStatusChanged -= NavigatorAutoplayHandler;
            _matrixProcessor.TwoFingersDoubleTapped -= _matrixProcessor_TwoFingersDoubleTapped;
        }

        /// <summary>
        /// The pen type is taken from the palette first, so the redraw and the store see the tool
        /// the long touch ended with. As an async void handler, it returns before the persist
        /// finishes.
        /// </summary>
        private async void _matrixProcessor_LongTouchReleased(object sender, EventArgs e)
        {
            // CurrentPage and CurrentAnnotation are read without a null check, so this handler
            // needs a current page.
            var currentAnnotation = KdaView.CurrentPage.CurrentAnnotation;
            UpdateCurrentPenType();
            currentAnnotation.InvalidateSurface();
            await CacheOrReRenderAnnotationLayersAsync();
        }
        
        private void _matrixProcessor_DoubleTapped(object sender, TouchTappedEventArgs e)
        {
            // The touch point arrives in layout units and is scaled to device pixels. With
            // DisplayDensity 2, a tap at (100, 200) becomes (200, 400).
            var locationOfDoubleTap = new SKPoint((float) (e.TouchPoint.X * DisplayDensity), (float) (e.TouchPoint.Y * DisplayDensity));
            // The inverse of the identity matrix is the identity, so touchPoint equals the pixel
            // location. The containers are then tested in that same pixel space.
            var touchPoint = SKMatrix.MakeIdentity().Invert().MapPoint(locationOfDoubleTap);

            //Double tap is limited by this check.
            if (_bookmarkToolBounds.Contains((int) locationOfDoubleTap.X, (int) locationOfDoubleTap.Y)) return;

            // Only the first container that accepts the tap moves the view; the break stops the
            // loop there.
            foreach (var container in NavigationAreaContainer.Singleton.Containers)
            {
                // A container moves to the next system only when it is not single-page, allows a
                // double tap to the next system, contains the point, and the score is zoomed. At
                // ScaleX exactly 1, nothing moves.
                if (!container.SinglePageNavigation
                    && container.DoubleTapToNextSystem
                    && container.Contains(touchPoint.X, touchPoint.Y)
                    && KdaView.ViewState.KdaRenderMatrix.ScaleX != 1
                )
                {
                    KdaView.MoveToNextSystem();
                    break;
                }
            }
        }

        private void MatrixProcessorOnSwiped(object sender, TouchSwipeEventArgs e)
        {
            // In navigation mode, the navigator's gesture feedback is hidden for every swipe,
            // including one that is then ignored below.
            if (NavModeActive)
            {
                _navigatorView.GestureFeedbackVisible = false;
            }

            // A swipe over the open bookmark control, or one the processor already treats as a
            // pan, turns no page and is left unhandled.
            if (_bookmarkControl.IsVisible || _matrixProcessor.Panning)
            {
                return;
            }

            // Handled is set even when no page turns, as on the first or last page where the
            // helper refuses the move.
            HandlePageNavigationAsync(e.Direction, false);
            e.Handled = true;
        }

        /// <summary>
        /// Joined only while the navigation mode is on: Navigation_Mode_Tapped joins it and
        /// CloseNavigationMode drops it. Amounts of 1 or less do nothing.
        /// </summary>
        private void MatrixProcessorMouseScrolled(object sender, MouseScrollEventArgs e)
        {
            // Example: a left scroll of 3 at ScaleX 1.2, on a page that carries a bookmark, fits
            // the view to a single column. At ScaleX 1 or 1.5 the branch is skipped, since both
            // bounds are exclusive.
            if (e.Direction == FlingDirection.Left 
                && e.Amount > 1
                && KdaView.ViewState.KdaRenderMatrix.ScaleX > 1
                && KdaView.ViewState.KdaRenderMatrix.ScaleX < 1.5
                && AnnotationLayerManager.Bookmarks != null && AnnotationLayerManager.Bookmarks.Any(b => b.PageNumber == KdaView.ViewState.PageCurrent))
            {
                KdaView.FitToSingleColumn();
            }
            else if(e.Direction ==FlingDirection.Up && e.Amount > 1 && KdaView.ViewState.KdaRenderMatrix.TransY == 0 
                    && KdaView.ViewState.PageCount != KdaView.ViewState.PageCurrent
                    && KdaView.ViewState.HasLastPageNonZero is false)
            {
                // An upward scroll at the top of the view (TransY 0), when not on the last page,
                // fits the whole page; in navigation mode it leaves a border gap.
                KdaView.FitAllPastPageToScreen(forBorderGap: NavModeActive);
            }
        }

        /// <summary>
        /// Runs synchronously; only the page move itself is deferred until the page and its bounds
        /// are ready. A right fling means the previous page and a left fling the next, each only
        /// when the highlight helper allows it.
        /// </summary>
        private void HandlePageNavigationAsync(FlingDirection direction, bool usingMouse)
        {
            if (direction == FlingDirection.Right && _highlightRectHelper.CanSelectPrevPage())
            {
                // A running autoplay is reset before a manual turn, so it does not turn the page
                // again on its own.
                if (ViewModel.AutoplayStatus) ViewModel.ResetAutoPlayCommand.Execute(null);

                _pagePrevButton.ShowNavButtonShadow();
                // The change event goes out before the deferred move. Example: page 5 with 1
                // skipped page sends 5 - 1 - 1 = 3; the next-page branch would send 5 - 1 + 1 = 5.
                KdaView.OnPageChanged(
                    new CurrentPageChangedEventArgs(
                        KdaView.CurrentPage.PageModel.PageNumber - KdaView.SkippedPages - 1));
                // Passing true lets MoveToPreviousPage request the autoplay jump, but only when
                // autoplay and jump repeat are both on.
                MoveToPreviousPage(true);
                AnalyticsShared.GetInstance().TrackScoreNavigation("PREVIOUS_PAGE");
            }
            else if (direction == FlingDirection.Left && _highlightRectHelper.CanSelectNextPage())
            {
                if (ViewModel.AutoplayStatus) ViewModel.ResetAutoPlayCommand.Execute(null);

                _pageNextButton.ShowNavButtonShadow();
                KdaView.OnPageChanged(
                    new CurrentPageChangedEventArgs(
                        KdaView.CurrentPage.PageModel.PageNumber - KdaView.SkippedPages + 1));
                MoveToNextPage();
                AnalyticsShared.GetInstance().TrackScoreNavigation("NEXT_PAGE");
            }
        }

        /// <summary>
        /// Left arrow key: the previous page, as a swipe to the right.
        /// </summary>
        public void HandleMoveLeftInput()
        {
            HandlePageNavigationAsync(FlingDirection.Right, false);
        }

        /// <summary>
        /// Right arrow key: the next page, as a swipe to the left.
        /// </summary>
        public void HandleMoveRightInput()
        {
            HandlePageNavigationAsync(FlingDirection.Left, false);
        }

        /// <summary>
        /// Up and down arrow keys: on to the next system of the page.
        /// </summary>
        public void HandleMoveVerticallyInput()
        {
            // Moves whatever the zoom, unlike the double tap, which needs a ScaleX other than 1.
            KdaView.MoveToNextSystem();
        }

        private void BackButtonNavBar_Tapped(object sender, EventArgs e)
        {
            //not even the default green button is visible
            if (_titleBar.InScoreOverviewMode) CloseScore();
            // CloseNavigationMode returns at once outside the navigation mode. Outside it, the
            // back button therefore only closes the score, and only in overview mode.
            CloseNavigationMode();
        }

        private void CloseScore()
        {
            AnalyticsShared.GetInstance().TrackScoreCloseSuccess(CoreAnalyticsConstants.Property_CloseScoreClickedOnBackButton);
            // The page mode is switched before the pop, so the container view is already in its
            // mode when the overview appears.
            ViewModel.ModeManager.SetScorePageMode(ScorePageModeType.InportedScoresContainerMode);
            // MovementName carries InstrumentName, which is the title of the open score's settings
            // model and null before any score opens.
            var data = new ScoreOverviewData()
            {
                Id = InstrumentId,
                CurrentImportedScoreOverviewModel = new ImportedScoreOverviewListItemModel()
                {
                    MovementNumber = MovementId,
                    InstrumentId = InstrumentId,
                    MovementName =InstrumentName
                }
            };
            var navigationParameter = new NavigationParameter()
            {
                [NavConstants.Model] = data
            };
            // The overview data travels as the Model entry of the pop parameter.
            NavigationService.Instance.Pop(navigationParameter);
        }
        
        private void HidePalleteSilent()
        {
            // The palette and the reaction pop are kept opposite: closing the palette shows the
            // pop, and ShowPalleteSilent does the reverse. Unlike the tapped handlers, neither
            // tracks analytics.
            _paletteView.Position = AnnotationPalette.Closed;
            _instrumentReactionView.ShowPop();
        }
        
        private void ShowPalleteSilent()
        {
            _paletteView.Position = AnnotationPalette.Upper;
            _instrumentReactionView.HidePop();
        }

        private void MoveToPreviousPage(bool respectRepeat)
        {
            InvokeWhenPageAndBoundsReady(() =>
            {
                // The jump is requested only when the caller respects repeats and autoplay and
                // jump repeat are both on. Example: a swipe passes true, but with autoplay off
                // jumpDAc is false.
                var jumpDAc = respectRepeat && ViewModel.AutoplayStatus && ViewModel.JumpRepeat;
                KdaView.MoveToPreviousPageWithAutoplayJumpToPreviousDaCSegno(jumpDAc);
            });
        }

        private void GoToPage(int pageNumber)
        {
            // The whole switch waits for page and bounds readiness. When deferred, it runs on a
            // thread-pool thread rather than the caller's.
            InvokeWhenPageAndBoundsReady(() =>
            {
                // The page change is announced before the KdaView is replaced.
                KdaView.OnPageChanged(new CurrentPageChangedEventArgs(pageNumber));
                // DestinationPageHasPage is passed as the text "false", and the animation type as
                // the text of a constant.
                var parameter = new NavigationPageParameter
                {
                    InstrumentId = InstrumentId,
                    DestinationPage = pageNumber,
                    DestinationPageHasPage = "false",
                    DestinationAnimationType = NavigationPageConstants.AnimationTypeNoTransition.ToString()
                };

                // The KdaView setter removes the old view and its touch effect from the layout and
                // inserts the new view at index 0. The setter moves no events, so the background
                // style and paint handlers are joined to the new view below.
                KdaView= new KdaView();
                // Closing the dynamic symbols clears the active preset and shows the palette
                // before the new page is pushed.
                HandleDynamicSymbolCloserTapped(null,null);
                KdaView.BackgroundStyleChanged += AudiverisOnBackgroundStyleChanged;
                KdaView.ViewState = new KdaViewState { BottomBordered = true, ComfortReading = Audiveris.GetInstance().BackgroundStyle, NavigationMode = NavigationMode.Hints};
                KdaView.RenderView.PaintSurface += OnPaintSurface;
                // The new view sits 8 units down, the same offset given to the navigation-mode
                // view and to the hint labels in Help_Tapped.
                KdaView.TranslationY = 8;
                var parameters = new NavigationParameter
                {
                    [NavConstants.Id] = ViewModelConstants.NavigationPageViewModel,
                    [NavConstants.Model] = parameter
                };
                // The view model is paused before the push.
                _viewModelCopy.OnPause();
                NavigationService.Instance.Push(parameters);
            });
        }
        
        private void Navigation_Mode_Tapped(object sender, EventArgs e)
        {
            // The title bar leaves viewer mode unless the current view already shows the Bars
            // mode.
            if(KdaView.ViewState.NavigationMode.Equals(NavigationMode.Bars) is false)
                _titleBar.InViewerMode = false;
            // Short touches are not detected while the mode starts; ShowNavBar does the same.
            _matrixProcessor.PreventShortTouchDetection = true;
            //reset the Navigator_Tapped behavior 
            _isNavButtonTapped = true;

           // Navigator handling is re-enabled, as Navigator_Tapped also does.
           _navigatorView.PreventingNavigatorHandling = false;


            BookmarkState lastBookmarkState=BookmarkState.Closed;
            // The bookmark control is hidden if shown, and its drag state is read just before.
            if (_bookmarkControl.IsVisible)
            {
                lastBookmarkState = _bookmarkControl.BookmarkPositionState.DragState;
                _bookmarkControl.Hide();
            }            
            
            // Closing the palette, showing the pop, hiding every bookmark, removing the checkmark
            // and allowing scrolling make the mode start with no annotation UI open.
            _paletteView.Position = AnnotationPalette.Closed;
            _instrumentReactionView.ShowPop();
            _bookmarkControl.HideAll();
            HideCheckmarkAnimation();
            _matrixProcessor.PreventScrolling = false;

            // A fresh navigation KdaView replaces the old one through the setter, which carries no
            // handlers. The background style handler is therefore joined again on the next line.
            KdaView=new KdaView(true);
            KdaView.BackgroundStyleChanged+=AudiverisOnBackgroundStyleChanged;
            // The new state starts in Hints mode with a bottom border and the current shared
            // background style.
            var kdaViewState = new KdaViewState { BottomBordered = true,
                ComfortReading = Audiveris.GetInstance().BackgroundStyle,
                NavigationMode = NavigationMode.Hints, AutoLayout = KdaView.ViewState.AutoLayout};
            // This view state's mode changes reach the full-view hint check, as the constructor's
            // view state does.
            kdaViewState.NavigationModeStateChanged +=ShowNavigationHintsOnFullView;
            
            //setting data before ViewState!
            kdaViewState.PageCurrent = KdaView.ViewState.PageCurrent;
            KdaView.ViewState = kdaViewState;
            KdaView.TranslationY = 8;
            
            // The view state counts pages from 1 and the change event from 0: PageCurrent 3 sends
            // 2.
            int zeroBasedPageCurrent = KdaView.ViewState.PageCurrent - 1;
            
            KdaView.OnPageChanged(new CurrentPageChangedEventArgs(zeroBasedPageCurrent));
            // This resets the overlay options and drops the autoplay banner handler that
            // OnAppearingExternal joined.
            ForceHideHelpButton();
            
            KdaView.PerformLayoutDebounced();
            // Marks the page ready here, so deferred InvokeWhenPageReady actions can run,
            // including the auto fit below.
            _isPageReady = true;
            // The paint handler is joined on the new render view, so FullyRendered and the
            // hit-test bounds follow that view.
            KdaView.RenderView.PaintSurface += OnPaintSurface;
            
            // The offline button shows whether the score is stored for this instrument.
            CheckStoreOfflineStatus(InstrumentId);
            // The navbar subscriptions (made as the page is built) are made again each time the
            // mode is entered, those made before dropped first.
            NavbarView.NavbarButtonTappedEvent -= CloseDynamicSymbols;
            NavbarView.NavigationModeTappedEvent -= Navigation_Mode_Tapped;
            NavbarView.AnnotationModeTappedEvent -= AnnotationModeTapped;
            NavbarView.AnnotationModeTappedEvent -= NavbarViewOnAnnotationModeTapped;
            NavbarView.NavbarButtonTappedEvent += CloseDynamicSymbols;
            NavbarView.NavigationModeTappedEvent += Navigation_Mode_Tapped;
            NavbarView.AnnotationModeTappedEvent += AnnotationModeTapped;
            NavbarView.AnnotationModeTappedEvent += NavbarViewOnAnnotationModeTapped;
            // The viewer's Navigator button now closes the dynamic symbols on tap, and the
            // navigation-mode button opens them. CloseNavigationMode puts NavigatorTapGesture back
            // on the first.
            NavbarView.GetNavButton().TapGestureRecognizers.Clear();
            NavbarView.GetNavButton().TapGestureRecognizers.Add(CloserTapGesture);
            NavbarView.GetNavButtonInNavigationMode().TapGestureRecognizers.Clear();
            NavbarView.GetNavButtonInNavigationMode().TapGestureRecognizers.Add(OpenTapGesture);

            // The nav bar view model records the mode as active and checked, with a screen-fit
            // scale.
            NavBarViewModel.NavigationModeActive = true;
            NavBarViewModel.NavigationModeButtonChecked = true;
            NavBarViewModel.ActiveNavigationMode = KdaRenderViewScaleType.SCREEN_FIT;
            // ConfigureNavModeUI(true) sets the flag that NavModeActive reads, so code after this
            // line sees the navigation mode.
            ConfigureNavModeUI(true);
         
            // While the mode is on, a double tap no longer moves to the next system. Taps also
            // reach MatrixProcessorNavMode_Tapped, and mouse scrolls reach
            // MatrixProcessorMouseScrolled. CloseNavigationMode undoes all three.
            _matrixProcessor.DoubleTapped -= _matrixProcessor_DoubleTapped;
            _matrixProcessor.Tapped += MatrixProcessorNavMode_Tapped;
            _matrixProcessor.MouseScrolled += MatrixProcessorMouseScrolled;
            // AutoFit is set at once but applied and centred only once the page is ready;
            // CenterCanvasToPoint(0, 0) centres the content with no offset.
            KdaView.ViewState.AutoFit = true;
            InvokeWhenPageReady(() =>
            {
                KdaView.OnAutoFit();
                CenterCanvasToPoint(0, 0);
            });
        }

        private void MoveToNextPage()
        {
            // Deferred like MoveToPreviousPage, so a next-page request made before the first
            // layout waits for it.
            InvokeWhenPageAndBoundsReady(() =>
            {
                KdaView.MoveToNextPage();
            });
        }

        private void Init0()
        {
            InitializeComponent();
        }

        private void ViewModel_LayoutModeChanged(object sender, LayoutMode layoutMode)
        {
            // Layout mode changes that arrive before a view state exists are dropped, not queued.
            if (KdaView?.ViewState != null)
                UpdatePageLayout(layoutMode);
        }

        /// <summary>
        /// Close the DS overlay if visible, may also come from nav bar button.
        /// </summary>
        private void CloseDynamicSymbols(object sender, EventArgs e)
        {
            // Hides the dynamic symbol menu, clears the active preset and resets the navigation
            // flag. That flag is set through the KdaViewState type, not an instance. The palette
            // then shows again.
            DynamicSymbols.IsVisible = false;
            KdaView.ActivePreset = null;
            KdaViewState.IsNavigationModeActive = false;
            _dsOverlay.IsVisible = false;
            _paletteView.IsVisible = true;
            _instrumentReactionView.ShowPop();
        }

        /// <summary>
        /// Open the DS overlay.
        /// </summary>
        private void OpenDynamicSymbols(object sender, EventArgs e)
        {
            // The reverse of CloseDynamicSymbols, except that the preset is left as it is and the
            // open is tracked for analytics.
            DynamicSymbols.IsVisible = true;
            _paletteView.IsVisible = false;
            KdaViewState.IsNavigationModeActive = true;
            _instrumentReactionView.HidePop();
            AnalyticsShared.GetInstance().TrackDynamicSymbolsOpen();
        }

        /// <summary>
        /// Set a time based event to close the nav bar (exit the navigation mode)
        /// </summary>
        private void ScheduleNavClose()
        {
            // A 30-second delay, handed to the back button bar, which closes itself once the delay
            // passes.
            var time = new TimeSpan(0, 0, 30);
            _backButtonNavBar.NavBarClosedDelayed = time;
        }

        /// <summary>
        /// Show the nav bar
        /// </summary>
        /// <param name="scheduleClose">Close the nav bar after 30 seconds, require this bit to be set.</param>
        private void ShowNavBar(bool scheduleClose = true)
        {
            // Opening the bar also stops short-touch detection; only a scheduled show sets the
            // delayed close.
            _backButtonNavBar.NavBarClosed = false;
            _matrixProcessor.PreventShortTouchDetection = true;
            if (scheduleClose)
            {
                ScheduleNavClose();
            }
        }

        /// <summary>
        /// Show the nav bar at the top - when a tap is recognised. The dynamic symbol overlay need be closed.
        /// </summary>
        private void ShowNavBar_Tapped(object sender, EventArgs e)
        {
            // The close is tracked before CloseDynamicSymbols runs, with this page passed as
            // sender.
            AnalyticsShared.GetInstance().TrackDynamicSymbolsClose();
            CloseDynamicSymbols(this, e);
            ShowNavBar();
        }

        /// <summary>
        /// Show hints on full view e.g upon _kdaView.MoveToNextPage when in fullview mode, or
        /// upon changing view from bestFit to fullView.
        /// </summary>
        private void ShowNavigationHintsOnFullView(object sender,
            NavigationModeChangeEventArgs e)
        {
            // All three conditions must hold: a change to Hints, a zoom out, and a full-width
            // scale. A zoom in, or any other scale type, shows nothing.
            if (e.NavigationModeState == NavigationMode.Hints 
                && KdaViewState.ZoomDirection == ZoomDirection.ZOOM_OUT 
                && KdaView.ViewState.CurrentScaleType == KdaRenderViewScaleType.FULL_WIDTH)
                ShowNavigationHints();

        }

        /// <summary>
        /// Orientation change handler.
        /// </summary>
        /// <param name="sender">KdaView</param>
        /// <param name="e">OrientationChanged event arguments.</param>
        private void KdaView_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // The view model keeps the orientation the KdaView reports.
            ViewModel.CurrentOrientation = e.NewOrientation;
        }

        /// <summary>
        /// Sets the score nav bar mode.
        /// </summary>
        /// <param name="isNavMode">True if navigation mode.</param>
        private void ConfigureNavModeUI(bool isNavMode)
        {
            //singleton DynamicSymbol ViewModel, check OpenDynamicSymbols and -tapped

            AnnotationStateToolbar.IsVisible = isNavMode;
            // The state toolbar starts with the mode and ends when it is left; entering also
            // closes the palette silently.
            if (isNavMode)
            {
                AnnotationStateToolbar.StartState();
                HidePalleteSilent();
            }
            else
            {
                // Leaving the mode hides the palette background before the state toolbar ends.
                _paletteBackground.IsVisible = false;
                AnnotationStateToolbar.EndState();
            }
            
            // NavModeActive reads this flag, so it keeps its old value for the lines above and
            // takes the new one from here on.
            _navigationOptionsView.IsNavigationModeActive = isNavMode;

            // Open layer panels close on entering and on leaving the mode alike.
            HideAndCheckAnnotationLayerUI();
            // The overlay options offer the hints choice in navigation mode and the help choice
            // outside it.
            ViewModel.OverlayOptionsViewModel.ShowHintsVisibilityOption = isNavMode;
            ViewModel.OverlayOptionsViewModel.HelpVisibilityOption = !isNavMode;
            _bottomExportToolbar.IsVisible = false;
            if (isNavMode)
            {
                _titleBar.InViewerMode = false;
            }
            else
            {
                _titleBar.InViewerMode = true;
                _navigatorView.GestureFeedbackVisible = false;
                _autoPlayBanner.TriggerHide();
                _autoPlayBanner.IsVisible = false;
                // Leaving drops the two-finger double tap; RegisterEventHandlers joins it again at
                // the next appearance or restore.
                _matrixProcessor.TwoFingersDoubleTapped -= _matrixProcessor_TwoFingersDoubleTapped;
            }

            //Annotations only from full view mode.
            ViewModel.FullNavigationMode = isNavMode;
            // The palette reopens as the last step of leaving, after FullNavigationMode is already
            // false.
            if (isNavMode is false) ShowPalleteSilent();
        }
       
               
        /// <summary>
        /// Updates the ScorePage model properties affecting the page layout.
        /// </summary>
        /// <param name="layoutMode">The LM mode e.g. LayoutMode.FROM_SCORE_OVERLAY_NAVIGATION.</param>
        private void UpdatePageLayout(LayoutMode layoutMode)
        {
            // The mode is stored on the view model first. The checks below are independent, so a
            // mode matching more than one of them gets every matching action.
            ViewModel.LayoutMode = layoutMode;
            // The page modes set how many pages show and how; the view lays them out again.
            if (layoutMode <= LayoutMode.Grid)
            {
                // Relies on the enum's numeric order: every mode at or below Grid goes to the
                // shared page layout manager, and the view lays out again.
                Mvx.IoCProvider.Resolve<Services.Rendering.IPageLayoutManager>().CurrentLayoutMode = layoutMode;
                KdaView.PerformLayoutDebounced();
            }

            // The page shows whole, or fills the width.
            if (layoutMode == LayoutMode.Fit)
                KdaView.FitAllPastPageToScreen(forBorderGap: NavModeActive);
            if (layoutMode == LayoutMode.Fill)
                KdaView.FitToSingleColumn();

            // Arriving from the score overlay navigation opens the dynamic symbol menu.
            if (layoutMode == LayoutMode.FROM_SCORE_OVERLAY_NAVIGATION)
                DynamicSymbols.IsVisible = true;

            if (layoutMode == LayoutMode.FROM_HOME_SCREEN_NAVIGATION)
            {
                // Arriving from the home screen clears the preset before the menu hides.
                KdaView.ActivePreset = null;
                // hide dynamic symbol overlay
                DynamicSymbols.IsVisible = false;
            }
        }

        private void InvokeWhenPageReady(Action action)
        {
            // Runs at once, on the caller's thread, when the page is ready.
            if (_isPageReady)
            {
                action?.Invoke();
            }
            else
            {
                // Otherwise a thread-pool task polls every 10 ms with no time limit and then runs
                // the action on that thread, not the caller's.
                Task.Run(async () =>
                {
                    while (!_isPageReady)
                    {
                        await Task.Delay(10);
                    }

                    action?.Invoke();
                });
            }
        }

        private void InvokeWhenPageAndBoundsReady(Action action)
        {
            // Two stages: the page must be ready, then the KdaView must have a laid-out height.
            // UpdateNavigationAreas records that height on each paint and size change.
            InvokeWhenPageReady(() =>
            {
                // Example: the page is ready but nothing has painted yet, so _kdaViewBounds.Height
                // is 0; a second 10 ms poll then waits for the first paint.
                if (_kdaViewBounds.Height > 0)
                {
                    action?.Invoke();
                }
                else
                {
                    Task.Run(async () =>
                    {
                        while (_kdaViewBounds.Height == 0)
                        {
                            await Task.Delay(10);
                        }

                        action?.Invoke();
                    });
                }
            });
        }

        private void _matrixProcessor_TwoFingersDoubleTapped(object sender, EventArgs e)
        {
            // Two fingers tapped twice run autoplay once.
            ViewModel.RunOneTimeAutoPlayCommand();
        }

        /// <summary>
        /// The event handler of the annotations button in the navigation bar.
        /// </summary>
        private void BookmarkControl_ViewLayersTapped(object sender, EventArgs e)
        {
            // A pending layer that the control marks for discarding is loaded only as temporary.
            LoadCache(temporary: _bookmarkControl.ShouldPendingLayerBeDiscarded);

            // The add-layer dialog's presenter is set with no layer. The layer list's presenter is
            // set with the current page and drag state.
            _addAnnotationLayer.SetPresenter();
            _bookmarkControl.IsVisible = false;
            _annotationLayers.SetPresenter(KdaView.ViewState.PageCurrent,
                _bookmarkControl.BookmarkPositionState.DragState);
            _matrixProcessor.PreventShortTouchDetection = true;
            // Both markers are cleared, so AnnotationLayers_OnCloseTapped takes its refresh branch
            // unless a layer or bookmark is chosen before closing.
            _annotationLayers.JustOpenedLayerGuid = Guid.Empty;
            _bookmarkControl.JustSelectedBookmarkGuid = Guid.Empty;
            // The dynamic symbols close, so their menu does not cover the layer panels.
            if (DynamicSymbols.IsVisible)
                CloseDynamicSymbols(sender, e);
            ConfigureAnnotationLayersNavMode();
            AnalyticsShared.GetInstance().TrackAnnotationsLayersManagerOpen();
            // While the panels are open, the button is tinted with the accent colour, converted
            // from BGR to RGB. AnnotationLayers_OnCloseTapped clears the tint.
            _navBarLayersBtn.BackgroundColor= KdaView.ViewState.AccentColor.BGRtoRGB().ToColor();
        }
        /// <summary>
        /// Configures the annotation layer UI states for the nav mode.
        /// </summary>
        private void ConfigureAnnotationLayersNavMode()
        {
            if (NavModeActive)
            {
                // Only in navigation mode: the panel moves 66 units down, the bookmarks close, and
                // the palette and bookmark icon hide.
                _annotationLayers.TranslationY = 66;
                _bookmarkControl.BookmarkPositionState.RenderState = BookmarkState.Closed;
                _bookmarkControl.BookmarkPositionState.DragState = BookmarkState.Closed;
                _paletteView.IsVisible = false;
                _bookmarkControl.IsIconVisible = false;
            }
        }

        private void _matrixProcessor_Tapped(object sender, TouchTappedEventArgs e)
        {
            // Taps with more than one finger are left to the processor's two-finger handling.
            if (e.NumberOfTouches > 1)
                return;


            // With the bookmark control open, the first tap only closes its drag state and goes no
            // further.
            if (_bookmarkControl.IsVisible)
            {
                _bookmarkControl.BookmarkPositionState.DragState = BookmarkState.Closed;
                return;
            }


            //Detect if the point was tapped on the dynamic HotSpot.            
            var locationInDensity = new Point(e.TouchPoint.X * DisplayDensity, e.TouchPoint.Y * DisplayDensity);
            // The same pixel location as the Point above, as an SKPoint for the Skia calls.
            var locationInView = new SKPoint((float) (e.TouchPoint.X * DisplayDensity),
                (float) (e.TouchPoint.Y * DisplayDensity));

            // Display hotspot debug message during DEBUG (See HotSpotContainer - DEBUG)
            if ((!NavModeActive || CurrentPenType != PenType.None) && Settings.Instance.DisplayHotSpotsMessage)
                CheckForHotSpotsTapped(locationInDensity);

            // FingerTapMode is the custom highlighting function
            // Option on LayoutButton in navigtor
            if (HighlightRectHelper.FingerTapMode)
            {
                // In finger tap mode, the pixel point is mapped onto the page through the inverse
                // render matrix.
                var pointInPage = CalculateSkTouchPoint(locationInDensity);

                // A tap that ends a drag of the highlight rectangle only clears the drag flag.
                if (HighlightRectHelper.IsDragging)
                {
                    HighlightRectHelper.IsDragging = false;
                    return;
                }

                // The rectangle follows the tap. When it does not cover the point, it is hidden
                // and the tap ends. Otherwise it shows with its resize handle, bound to the
                // navigator's multipurpose toolbar.
                HighlightRectHelper.UpdateSelectionRectPositionForPoint(AnnotationCanvas, pointInPage);

                if (!HighlightRectHelper.IsSelectionRectVisibleForPoint(pointInPage.X, pointInPage.Y))
                {
                    HighlightRectHelper.HidingRect = true;
                    AnnotationCanvas.Render();
                    return;
                }

                HighlightRectHelper.HidingRect = false;
                AnnotationCanvas.Render();

                // Override to current canvasView
                var multiPurposeTool = new MultiPurposeToolBinding(Navigator.MultipurposeToolbar, this);
                HighlightRectHelper.ShouldResizeDraggedImage = true;
                HighlightRectHelper.Parent = multiPurposeTool;
                HighlightRectHelper.ShowResizeHandle();

                // In finger tap mode nothing below runs: no page turn, no bookmark handling, no
                // analytics.
                return;
            }

            // Runs for every tap that gets this far, before the checks below. A tap inside a
            // navigation area turns the page and still continues through the rest of this handler.
            CheckBoundsForPagePrevNext(locationInDensity);

            // An open augmented video settings panel takes the tap only to close itself.
            if (IsAugmentedVideoSettingsOpen)
            {
                IsAugmentedVideoSettingsOpen = false;
                e.Handled = true;
                return;
            }

            if (_textViewTextEntry.IsVisible)
            {
                // An entry showing an edited notice keeps the tap. Otherwise the entry returns to
                // drawing, keeps its text, and the tap continues.
                if (_textViewTextEntry.HasEditedNotice())
                    return;

                TransitionFromTextEntryToTextDraw();
                RemoveTextEntryWhileKeepingContent();
                e.Handled = true;
            }

            // Only process if the bounds are covering the point provided.
            if (_pagePrevButton.IsVisible && _pagePrevButtonBounds.Contains(locationInDensity) && _highlightRectHelper.CanSelectPrevPage())
            {
                // The prev button turns the page only when it shows, its recorded bounds contain
                // the point, and the helper allows it. Example: page 5 with no skipped pages sends
                // 4.
                _pagePrevButton.ShowNavButtonShadow();
                KdaView.OnPageChanged(new CurrentPageChangedEventArgs(KdaView.CurrentPage.PageModel.PageNumber - KdaView.SkippedPages - 1));
                MoveToPreviousPage(true);
                return;
            }

            if (_pageNextButton.IsVisible && _pageNextButtonBounds.Contains(locationInDensity) && _highlightRectHelper.CanSelectNextPage())
            {
                // Example: page 5 with 2 skipped pages sends 5 - 2 + 1 = 4.
                _pageNextButton.ShowNavButtonShadow();
                KdaView.OnPageChanged(new CurrentPageChangedEventArgs(KdaView.CurrentPage.PageModel.PageNumber - KdaView.SkippedPages + 1));
                MoveToNextPage();
                return;
            }

            //Pressing on the page changes number only if the menu bar is not present on top of the score.           
            if (_titleBar?.IsVisible == true && !_titleBar.Bounds.Contains(((VisualElement) _titleBar.Parent).Height / 2,
                    _titleBar.Bounds.Height / 2))
            {
                // While the title bar shows, a tap clears any page number being edited and stops
                // here.
                _titleBar.ClearPageSelectionIfEditing();
                return;
            }

            if (NavModeActive)
            {
                // In navigation mode, an upper palette closes. Open dynamic symbols close and end
                // the tap; an open hint overlay closes, the navigation areas hide, and the tap
                // ends.
                if (_paletteView.Position == AnnotationPalette.Upper)
                    _paletteView.Position = AnnotationPalette.Closed;
                
                if (_navbarWithSubNavBar.DynamicSymbols.IsVisible)
                {
                    DynamicSymbols.IsVisible = false;
                    KdaViewState.IsNavigationModeActive = false;
                    KdaView.ActivePreset = null;
                    return;
                }

                if (TryToCloseNavigationHintOverlay())
                {
                    HideNavigationAreas();
                    return;
                }
            }

            if (_bookmarkControl.IsVisible)
            {
                _bookmarkControl.BookmarkPositionState.RenderState = BookmarkState.Closed;
                return;
            }

            // Only taps that pass every check above are tracked, and a thumb up is logged when the
            // reaction view allows it.
            AnalyticsShared.GetInstance().TrackScorePageTap();
            if (_instrumentReactionView.CanThumbUp)
            {
                LogThumbUp();
            }
        }

        private void CheckForHotSpotsTapped(Point point)
        {
            // Example: pixel point (300, 500), ScaleX 2, view TranslationX 0, view Y 100 and
            // TranslationY 8 give the tap (600, 792). The vertical axis is scaled by ScaleX as
            // well.
            var tapX = (point.X * KdaView.ViewState.KdaRenderMatrix.ScaleX) - KdaView.TranslationX;
            var tapY = ((point.Y - KdaView.Y) * KdaView.ViewState.KdaRenderMatrix.ScaleX - KdaView.TranslationY);

            // Hot spots are rebuilt before the test, and every container receives the tap, not
            // only the first that contains it.
            KdaView.AddHotSpots();

            foreach (var container in HotSpotContainer.Singleton.Containers)
            {
                container.Tapped(tapX, tapY);
            }
        }

        private async void _matrixProcessor_TwoFingerManipulationStarted(object sender, TouchManipulationArea manipulationArea)
        {
            // Polls once a second until the first paint sets FullyRendered.
            while (!FullyRendered)
            {
                await Task.Delay(1000);
            }

            switch (manipulationArea)
            {
                // A two-finger start on the system area opens the layers list along with the nav
                // bar.
                case TouchManipulationArea.SystemArea:
                    ShowAndPositionLayersListPopup();
                    break;
                case TouchManipulationArea.PaletteArea:

                    break;
            }
        }

        private void FingersReleased(object sender, EventArgs e)
        {
            // Joined to the processor's finger release and, through ShowLassoTooltip, to the lasso
            // entry's focus, so either one hides the suggestion popup.
            _suggestionPopup.IsVisible = false;
        }

        private void UpdateBookmarkToolBounds(double width, double height)
        {
            // Example: page height 800 with the bookmark manager open at a setting of 200 gives a
            // rectangle 600 high from the top; with the manager closed it is the full 800.
            var y = height - (_bookmarkControl.BookmarkPositionState.DragState == BookmarkState.Open ? App.Settings.BookmarkManagerHeight : 0);
            _bookmarkToolBounds = new Rectangle(0, 0, width, y);
        }

        private void SetLayoutBounds(double width, double height)
        {
            // The bottom toolbar tracker's rectangle is the starting point, and each layout below
            // reuses the same value with its edges moved.
            var bounds = _bottomToolbarVisibilityTracker.CurrentRect;
            var bookmarkManagerBounds = _bookmarkControl.CurrentDestination(bounds);

            if (AnnotationsEnabled)
            {
                // The hot spot canvas gets the orientation as text: Landscape when the page is
                // wider than high, Portrait otherwise.
                AnnotationCanvas.HotSpotCanvas.SelectedOrientation = Orientation.ToString();

                bounds.Bottom = 0;
                // With both the options tracker and the title bar hidden, the export toolbar's
                // band takes the full page height.
                if (_suitableForScoreOptionsToolbarTracker.IsVisible is false && _titleBar.IsVisible is false)
                {
                    bounds.Height = height;
                }


                _bottomExportToolbar.Layout(bounds);

                // The palette takes the band from the export toolbar's bottom to the bookmark
                // manager's top.
                bounds.Top = bounds.Bottom;
                bounds.Bottom = bookmarkManagerBounds.Top;
                _paletteView.Layout(bounds);

                // The state toolbar takes the band ending at the page bottom, raised by the bottom
                // toolbar's height, or by 0 when there is no bottom toolbar.
                bounds.Bottom = height;
                bounds.Top -= _bottomToolbar?.Height ?? 0;

                AnnotationStateToolbar.Layout(bounds);

                if (AnnotationStateToolbar.IsVisible == false)
                {
                    bounds.Top -= AnnotationStateToolbar.Height;
                }

                bounds.Bottom -= _bottomToolbar?.Height ?? 0;
            }
            else
            {
                // Without annotations, only the export toolbar is laid out, reaching to the page
                // bottom.
                bounds.Bottom = height;
                _bottomExportToolbar.Layout(bounds);
            }

            // The autoplay banner is placed last, above the bottom toolbar.
            AutoPlayBannerRelativeLayout();
        }



        private void ShowNavigationHints()
        {
            _pagePrevNavigationArea.IsVisible = true;
            _pageNextNavigationArea.IsVisible = true;
            _kdaViewDoubleTapNavigationArea.IsVisible = true;
            _highlightRectHelper.ShouldHideHighlightCanvas = false; //reset the hiding of the highlight rectangle.
            // Showing the hints takes the title bar out of viewer mode.
            _titleBar.InViewerMode = false;
            
            // 2nd pop appearance, reveal Options //Guide me to the camera button
            if (_navigatorView.JumpRepeatVisible)
            {
                // Example: the first call after the navigator showed jump repeat shows the pop and
                // then clears the flag, so the next call hides the pop.
                _instrumentReactionView.ShowPop();
            }
            else
            {
                _instrumentReactionView.HidePop();
            }
           
            //hide the pop always on nav mode
            _navigatorView.JumpRepeatVisible = false;
        }

        /// <summary>
        /// Shows touch/page and view navigation hints.
        /// </summary>
        private void ShowMenuHints()
        {
            // ShowNavigationHints has already chosen the pop and cleared the navigator's jump
            // repeat flag.
            ShowNavigationHints();
            _pagePrevButton.IsVisible = true;
            _pageNextButton.IsVisible = true;
            _pageViewButtonsOverlay.IsVisible = true;
            _annotationsActionsButtonsOverlay.IsVisible = _navigationOptionsView.IsNavigationModeActive;
            _navigatorView.JumpRepeatVisible = false;

            // Reset the value to match the navigatorView.
            _autoPlayBanner.JumpRepeatChecked = _navigatorView.JumpRepeatChecked;
            // Update colour to the accent colour
            _pagePrevButton.TapColor =
                _pageNextButton.TapColor =
                    _kdaView.ViewState.AccentColor.BGRtoRGB().ToColor();
            // Animations to fade in helper menus buttons
            _pagePrevButton.ButtonFadeInAnimationAsync(_prevButtonFrame);
            // The fade-ins are not awaited, so the three run together and the method returns
            // before they finish.
            _pageNextButton.ButtonFadeInAnimationAsync(_nextButtonFrame);
            _pageViewButtonsOverlay.ButtonFadeInAnimationAsync(_buttonFrame);
            _navigationHintOverlay.EnableNavigationTransitionAnimation(false);
        }

        private void KdaViewState_NavigationModeChanged(object sender, NavigationModeChangeEventArgs e)
        {
            // A reset hides the page buttons and the double-tap area, and changes nothing else.
            if (e.Reset)
            {
                HideAllNavigationHints();
                return;
            }

            switch (e.NavigationModeState)
            {
                case NavigationMode.Hints:
                    
                    ShowNavigationHints();
                    break;

                default:
                    _pagePrevNavigationArea.IsVisible = false;
                    _pageNextNavigationArea.IsVisible = false;
                    // A locked annotation rectangle stays shown outside Hints mode; otherwise the
                    // selection rectangle hides and the canvas repaints.
                    if (!_titleBar.IsLockAnnotationRectEnable)
                    {
                        _highlightRectHelper.IsSelectionRectVisible = false;
                        AnnotationCanvas.Render();
                    }

                    _kdaViewDoubleTapNavigationArea.IsVisible = false;

                    // The navigation bottom sheet closes whenever the mode leaves Hints.
                    _navBottomSheet.CloseCommand.Execute(null);

                    break;
            }
        }

        private void HideAllNavigationHints()
        {
            // Outside navigation mode, the page buttons stay as they are while the bookmark icon
            // shows.
            if (_bookmarkIconButton.IsVisible && !NavModeActive)
            {
                return;
            }

            _pagePrevButton.IsVisible = false;
            _pageNextButton.IsVisible = false;
            _pageViewButtonsOverlay.IsVisible = false;
            _kdaViewDoubleTapNavigationArea.IsVisible = false;
        }

        /// <summary>
        /// The bookmark icon stands in for the hidden bookmark control, so the bar is reachable on a
        /// part with no bookmarks yet; tapped, it opens the bar on the bookmark layer.
        /// </summary>
        private void UpdateBookmarkIconVisibility()
        {
            // The icon shows when annotations are enabled and the bookmark control is hidden. The
            // control's IsVisible changes call this method through the handler joined in
            // InitializeComponent.
            _bookmarkIconButton.IsVisible = AnnotationsEnabled && !_bookmarkControl.IsVisible;
        }

        private void BookmarkIconButton_Clicked(object sender, EventArgs e)
        {
            // With no bookmark layer, the id passed is null.
            _bookmarkControl.OpenLayer(_bookmarkManager.BookmarkLayer?.Id);
        }

        private void UpdateBookmarkLayerVisibility(SKMatrix e)
        {
            // The render matrix goes to the bookmarks tool first, so the shown bookmarks line up
            // with the score.
            _bookmarkControl.BookmarksToolView.SetMatrix(e);

            // The control shows only when bookmarks exist, the tools are writable, and the
            // navigation mode is off.
            _bookmarkControl.IsVisible = !AnnotationLayerManager.BookmarksIsNullOrEmpty &&
                                         !AnnotationToolManager.Singleton.ReadOnlyMode &&
                                         !NavModeActive;
        }

        private void RefreshBookmarks()
        {
            // Without a bookmark list, nothing is reloaded and the control's visibility is left
            // unchanged.
            if (AnnotationLayerManager.Bookmarks == null)
            {
                return;
            }

            AnnotationLayerManager.ReloadBookmarks();
            // The control shows when any bookmark exists, before the checks below run.
            _bookmarkControl.IsVisible = AnnotationLayerManager.Bookmarks.Any();
            var firstBookmark = AnnotationLayerManager.FirstBookmark;

            // With no first bookmark, or with read-only tools, the method ends here, leaving the
            // control as just set.
            if (firstBookmark == null || AnnotationsEnabled == false)
            {
                return;
            }

            _bookmarkControl.BookmarkPositionState.RenderState = BookmarkState.Closed;

            if (!_bookmarkControl.IsVisible)
            {
                _bookmarkControl.FirstBookmarkDisplayed = false;
                _bookmarkControl.BookmarkPositionState.IconState = BookmarkState.Closed;
            }
        }

        private void ShowBookmarks()
        {
            if (!AnnotationLayerManager.BookmarksIsNull)
            {
                // Bookmarks are sorted before the control animates and connects them, so they
                // appear in order.
                AnnotationLayerManager.SortBookmarks();
                _bookmarkControl.AnimateBookmarks();
                _bookmarkControl.ConnectBookmarks();
                _bookmarkControl.UpdatePosition();
            }
        }

        private void HideBookmarks()
        {
            if (!AnnotationLayerManager.BookmarksIsNull)
            {
                _bookmarkControl.HideBookmarks();
            }
        }

        private void AnnotationLayers_AnnotationLayersUpdated(object sender, AnnotationLayersUpdatedEventArgs e)
        {
            // The whole update waits for the page. The async lambda is passed as an Action, so
            // InvokeWhenPageReady does not wait for its awaits.
            InvokeWhenPageReady(async () =>
            {
                switch (e.Type)
                {
                    case AnnotationLayerUpdateAction.Delete:
                        // A delete waits for any running synchronisation to end before it removes
                        // the layer and its annotations.
                        await SynchroniseHelper.Synchroniser.WaitWhileSynchronisationRunningAsync();
                        await DeleteAnnotationLayerAsync(e.UpdatedLayer);
                        break;
                    case AnnotationLayerUpdateAction.Add:
                        // An added layer can make the bookmark control show, so its visibility and
                        // position are refreshed.
                        UpdateBookmarkLayerVisibility(KdaView.ViewState.KdaRenderMatrix);
                        _bookmarkControl.UpdatePosition();
                        break;
                    default:
                        // Every other update type is left to the layer list's view model.
                        _annotationLayers.ViewModel.OnLayerUpdated(this);
                        break;
                }
            });
        }

        private void AnnotationLayers_OnCloseTapped(object sender, EventArgs e)
        {
            // The visible pages are loaded with reload false.
            LoadCache(reload: false);
            HideAnnotatonLayers();
            // The control shows only when the current page is the page of the first displayed
            // annotation; with no such annotation, the comparison with null is false.
            _bookmarkControl.IsVisible = KdaView.ViewState.PageCurrent == AnnotationLayerManager.FirstDisplayedAnnotation?.PageNumber;

            if (_annotationLayers.JustOpenedLayerGuid != Guid.Empty)
            {
                // A layer just opened from the list is opened on the control and the marker
                // cleared; in delete mode the control then hides.
                _bookmarkControl.OpenLayer(_annotationLayers.JustOpenedLayerGuid);
                _annotationLayers.JustOpenedLayerGuid = Guid.Empty;

                if (_annotationLayers.AnnotationLayerMode == AnnotationLayerMode.Delete)
                {
                    _bookmarkControl.IsVisible = false;
                }
            }
            else
            {
                // Otherwise the drag state opens when a bookmark was just selected.
                // RefreshBookmarks may change the control's visibility again.
                _bookmarkControl.BookmarkPositionState.DragState = _bookmarkControl.JustSelectedBookmarkGuid != Guid.Empty ? BookmarkState.Open : BookmarkState.Closed;
                RefreshBookmarks();
            }

            // Clears the tint that BookmarkControl_ViewLayersTapped set.
            _navBarLayersBtn.BackgroundColor=Color.Transparent;
            _bookmarkControl.HideAll();
            _bookmarkControl.HighlightActivePage(KdaView.ViewState.PageCurrent);
            // The icon state takes the render state set above.
            _bookmarkControl.BookmarkPositionState.IconState = _bookmarkControl.BookmarkPositionState.RenderState;
            _paletteView.IsVisible = true;
            AnalyticsShared.GetInstance().TrackAnnotationsLayersManagerClose();
        }

        //Translation of scrollbar behaviour
        private void ScrollBar_ThumbPositionChanged(object sender, Controls.ScrollBarIndicator.ScrollBarPositionChangedEventArgs e)
        {
            int page;

            // In navigation mode the canvas moves to the scroll position; otherwise the
            // scrollbar's matrix is appended to the render matrix.
            if (NavModeActive)
            {
                KdaView.TranslateCanvasToPositionInScrollBar(e.Position);
                // The page number comes back counted from 0. Example: a translation on the third
                // page gives 2, stored as PageCurrent 3 and shown as 3 of PageCount.
                page = _kdaView.CalculatePageNumberBasedOnTranslation();
                KdaView.ViewState.PageCurrent = page + 1;
            }
            else
            {
                KdaView.ViewState.KdaRenderMatrix = KdaView.ViewState.KdaRenderMatrix.PostConcat(e.Matrix);
                page = _kdaView.CalculatePageNumberBasedOnTranslation();
                KdaView.ViewState.PageCurrent = page + 1;
            }

            // The repaint is started but not awaited.
            AnnotationCanvas.RenderAsync();
            _pageIndicator.ProgressToPageNumber(page + 1, _kdaView.PageCount);
        }

        private void AnnotationLayers_OnModifyLayerTapped(object sender, OnModifyLayerEventArgs e)
        {
            LoadCache();
            // The dialog opens on the chosen layer, with the control and palette hidden behind it.
            _addAnnotationLayer.SetPresenter(e.Layer);
            _bookmarkControl.IsVisible = false;
            _paletteView.IsVisible = false;
            ConfigureAnnotationLayersNavMode();
        }

        private void AddAnnotationLayer_OnLayerModified(object sender, EventArgs e)
        {
            // The edited layer is opened on the bookmark control. It is added to the palette at
            // the next index when no drawing layer has its id; example: with 3 layers the new one
            // gets index 3.
            _bookmarkControl.OpenLayer(_addAnnotationLayer.ViewModel.SelectedLayer.Id);
            var palette = _viewModelCopy.AnnotationViewModel;
            if (palette.Layers.All(layer => layer.Id != _addAnnotationLayer.ViewModel.SelectedLayer.Id))
                palette.Layers.Add(new DrawingLayer(_addAnnotationLayer.ViewModel.SelectedLayer.Id, palette.Layers.Count) { IsVisible = _addAnnotationLayer.ViewModel.SelectedLayer.IsVisible });
            // The save is not awaited.
            _ = _bookmarkManager.Save();
            LoadCache();
            _annotationLayers.ViewModel.OnLayerUpdated(this);
            _bookmarkControl.IsVisible = true;
            HideAnnotatonLayers();

            if (NavModeActive)
            {
                _paletteView.IsVisible = true;
            }
        }

        private void AddAnnotationLayer_OnClose(object sender, EventArgs e)
        {
            LoadCache();
            // After the dialog closes, the bookmark control's visibility is worked out again from
            // the bookmarks and mode.
            UpdateBookmarkLayerVisibility(KdaView.ViewState.KdaRenderMatrix);
            HideAnnotatonLayers();

            if (NavModeActive)
            {
                _paletteView.IsVisible = true;
            }
        }

        private void AnnotationLayers_OnAddLayerTapped(object sender, EventArgs e)
        {
            // Persisting, loading and setting the presenter run on a thread-pool task while the
            // lines below run at once, so the dialog may open before its presenter is set.
            Task.Run(async () =>
            {
                await CacheOrReRenderAnnotationLayersAsync();
                LoadCache();
                _addAnnotationLayer.SetPresenter();
            }).ConfigureAwait(false);

            _bookmarkControl.IsVisible = false;
            _addAnnotationLayer.OpenIfNotModified();


            if (NavModeActive)
            {
                _paletteView.IsVisible = false;
            }
        }

        private void LoadCache(bool reload = true, bool temporary = false, string activeLayerId = null)
        {
            // Any exception from loading, filling or rendering is caught and dropped, leaving the
            // canvas as far as it got.
            try
            {
                // In navigation mode only the current page is loaded; otherwise every visible
                // page.
                AnnotationCache.LoadPages(NavModeActive ? GetNavigationModeSelectedPages() : GetVisiblePages(), reload, temporary, activeLayerId);
                AnnotationCanvas.FillIfFillMode(KdaView.CurrentPage.CurrentAnnotation);
                AnnotationCanvas.CheckCanvasWidthAndHeight();
                AnnotationCanvas.Render();
            }
            catch (Exception)
            {
            }
        }

        private void HideAnnotatonLayers()
        {
            // Both presenters are unset, and the paint handler is joined to the current render
            // view once more on each call.
            _annotationLayers.UnsetPresenter();
            _addAnnotationLayer.UnsetPresenter();
            KdaView.RenderView.PaintSurface += OnPaintSurface;
        }

        private void HideNavigationAreas()
        {
            if (!NavModeActive)
            {
                // Outside navigation mode the first-layout hint shows. The menu hints then hide
                // unless HideMenuAfterFirstView is set; in that case only the transition animation
                // stops.
                ShowFirstLayoutHintOverlay();

                if (!App.Settings.HideMenuAfterFirstView)
                { HideAllNavigationHints(); }
                else
                {
                    _navigationHintOverlay.EnableNavigationTransitionAnimation(false);
                }
            }
            else
            {
                // In navigation mode the page view buttons hide and the transition animation
                // stops.
                _pageViewButtonsOverlay.IsVisible = false;
                _navigationHintOverlay.EnableNavigationTransitionAnimation(false);
            }
        }

        private void ShowNavigationAreas()
        {
            // Both hint sets hide first; the areas then show only outside navigation mode.
            HideNavigationHints();
            HideAllNavigationHints();
            _pagePrevNavigationArea.IsVisible = !NavModeActive;
            _pageNextNavigationArea.IsVisible = !NavModeActive;
            _kdaViewDoubleTapNavigationArea.IsVisible = !NavModeActive;
        }

        private void ShowPalletTapped(object sender, EventArgs e)
        {
            if (!AnnotationsEnabled)
            {
                return;
            }

            // Upper toggles to Closed; any other position becomes Upper.
            _paletteView.Position = _paletteView.Position == AnnotationPalette.Upper ? AnnotationPalette.Closed : AnnotationPalette.Upper;
        }

        private void HidePalletTapped(object sender, EventArgs e)
        {
            if (!AnnotationsEnabled)
            {
                return;
            }

            HidePalleteSilent();
        }
        
        private void ColourPickerTapped(object sender, EventArgs e)
        {
            if (!AnnotationsEnabled)
            {
                return;
            }
            AnnotationStateToolbar.TryOpeningColourPicker(2);
        }

        private void PenSizePickerTapped(object sender, EventArgs e)
        {
            if (!AnnotationsEnabled)
            {
                return;
            }

            AnnotationStateToolbar.TryOpeningPenSizePicker(2);
        }

        private void Redo()
        {
            // Redo goes ahead only when both the pixel layer and the stroke-point layer come back.
            // Otherwise neither is applied and the toolbar shows nothing to redo.
            var redoneLayer = AnnotationCacheProxy.Redo();
            var strokePointsLayer = AnnotationCacheProxy.StrokePointsRedo();
            if (redoneLayer != null && strokePointsLayer != null)
            {
                // The pixel redo is not awaited; the stroke points are redone synchronously.
                AnnotationsCacheProcessor.RedoPixels(redoneLayer).ConfigureAwait(false);
                AnnotationsCacheProcessor.RedoStrokePoints(strokePointsLayer);
                // The toolbar state follows the shared eraser flag that UpdateCurrentPenType sets.
                SetAnnotationState(Settings.Instance.IsEraser ? AnnotationToolState.CanUseEraser : AnnotationToolState.CanUseAnnotate);
                var annotation = GetCurrentlyVisibleAnnotation();
                if (annotation != null)
                {
                    // With a visible annotation, the lasso resets and the hot spots are drawn
                    // again from the cache.
                    ToolManager.CurrentLassoHost?.ResetLasso();
                    AnnotationCanvas.DisplayCachedHotSpots(KdaView, annotation);
                }
                AnnotationCanvas.Render();
            }
            else
            {
                AnnotationStateToolbar.UndoState = AnnotationToolState.NothingToRedo;
            }
        }

        private void Undo()
        {
            // A page number being edited in the title bar is cleared before the undo.
            _titleBar.ClearPageSelectionIfEditing();

            var removedLayer = AnnotationCacheProxy.Undo();
            var strokePointsLayer = AnnotationCacheProxy.StrokePointsUndo();
            if (removedLayer != null && strokePointsLayer != null)
            {
                AnnotationsCacheProcessor.RemovePixels(removedLayer).ConfigureAwait(false);
                AnnotationsCacheProcessor.UndoStrokePoints(strokePointsLayer);
                // After an undo, the toolbar offers redo.
                SetAnnotationState(AnnotationToolState.CanRedo);
                AnnotationCanvas.Render();
            }
            else
            {
                AnnotationStateToolbar.UndoState = AnnotationToolState.NothingToUndo;
            }
        }

        private void UndoTapped(object sender, EventArgs e)
        {
            Undo();
        }

        private void RedoTapped(object sender, EventArgs e)
        {
            Redo();
        }

        private void ShowLayersList()
        {
            // The open is tracked before the popup shows.
            AnalyticsShared.GetInstance().TrackScorePageLayers();
            ShowAndPositionLayersListPopup();
        }

        private void LayersTapped(object sender, EventArgs e)
        {
            ShowLayersList();
        }

        private void ColourPickerSelection(object sender, EventArgs e)
        {
            if (sender is not ColourPicker colourPickerView)
                return; //Cannot happen except in mockups.

            var colour = colourPickerView!.SelectedColour;
            ColourPickerPublishSelection(colour);
        }

        private void PenSizePickerSelection(object sender, EventArgs e)
        {
            if (sender is not PenSizePickerView penSizePickerView)
                return; //Cannot happen except in mockups.

            var penSizeSelection = penSizePickerView!.SelectedPenSize;

            // The loaded-setting handler is dropped while the index changes, so this selection
            // does not trigger it; it is joined again afterwards.
            _viewModelCopy.Penset.PenSizeChanged -= ViewModel_LoadedPenSetting;
            var index = ViewModel.PenSizeSelections.LoadSelection(penSizeSelection);
            // The annotation mode returns to Default before the pen size index is set.
            _viewModelCopy.ModeManager.SetAnnotationMode(AnnotationMode.Default);
            _viewModelCopy.Penset.CurrentPenSizeIndex = index;
            _viewModelCopy.Penset.PenSizeChanged += ViewModel_LoadedPenSetting;
        }

        private void ViewModel_LoadedPenSetting(object sender, EventArgs e)
        {
            // The font size is cast to byte before it pads the text tool's selectable area.
            var fontSize = (byte) ViewModel.Penset.PenSizeSelections.Current.FontSize;
            _bottomTextToolView.UpdateForeSelectableAreaPadding(fontSize);

            var penSize = ViewModel.Penset.PenSizeSelections.Current.PenSize;
            var penSizeItem = ViewModel.Penset.PenSizeSelections.Current;
            /* Convert the DesiredPenWidth in percentage to current Canvas Displayed Width to find out the visible penSize */
            var canvasVisibleWidth = (int) (penSizeItem.StrokeWidthInPercentage * AnnotationCanvas.Width);
            // The visible width is StrokeWidthInPercentage multiplied directly by the canvas width
            // and truncated to int: 0.005 on a canvas 1200 wide gives 6.
            ViewModel.AnnotationCanvas.SetStrokeWidth(canvasVisibleWidth);
            // The canvas keeps the unscaled pen size as its desired width.
            AnnotationCanvas.DesiredPenWidth = penSize;
        }

        private void ViewModel_PenSelectionChanged(object sender, PenSelection e)
        {
            // Without a render view, the cursor is not copied.
            if(KdaView.RenderView == null)
                return;
            KdaView.RenderView.CursorType = AnnotationCanvas.CursorType;
        }

        private void OnLongTouchEffectAction(object sender, TouchLongPressedEventArgs args)
        {
        }

        private void EnableAnnotationMode()
        {
        }

        private void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            // The magnification over a lasso selection scales the selection.
            if ((args.Type == TouchActionType.MouseScaleUp || args.Type == TouchActionType.MouseScaleDown) && AnnotationsEnabled && AnnotationCanvas.CurrentTool is LassoTool lasso && IsInited)
            {
                // A mouse scale on a lasso that holds a selection scales that selection. The
                // change is stored without waiting, and the event stops here.
                lasso.Perform(args.Id, args, SKPoint.Empty, SKRect.Empty);
                _ = AnnotationCanvas.PersistChanges();
                args.Handled = true;
                return;
            }
            // Without an annotation tool (the preset tool has none to place until a symbol is
            // chosen), on a read-only score, and for what no tool takes (swipes, magnification,
            // the wheel), the touch is the gesture processor's: it turns, moves and zooms the score.
            if (!AnnotationCanvas.IsAnnotationMode || AnnotationCanvas.CurrentTool is PresetTool && SelectedPresetSymbol == null || !AnnotationsEnabled || args.Type > TouchActionType.Released)
                return;
            // In the test above, && binds before ||, so the preset tool is skipped only while no
            // preset symbol is chosen. The > test relies on the enum order, letting only types up
            // to Released through. The point used is the canvas's tracked point for this touch id.
            var point = AnnotationCanvas.GetPoint(args.Id);

            switch (args.Type)
            {
                case TouchActionType.Pressed:

                    // A press turns AnnotationsFill on before the canvas sees it.
                    SetAnnotationToolForPencilInput();
                    // Only the fill tool translates the canvas.
                    TranslateCanvasForFillMode(args, point);
                    AnnotationCanvas.OnTouch(args.Id, args.Type, point, args.DetectedTouchType);


                    if (HighlightRectHelper.FingerTapMode)
                    {
                        // In finger tap mode, the highlight rectangle moves to the press; when it
                        // does not cover the point, it hides and the press ends there.
                        HighlightRectHelper.SetPosition(AnnotationCanvas, point);
                        if (!HighlightRectHelper.IsSelectionRectVisibleForPoint(point.X, point.Y))
                        {
                            HighlightRectHelper.HidingRect = true;
                            AnnotationCanvas.Render();
                            break;
                        }

                        HighlightRectHelper.HidingRect = false;
                        HighlightRectHelper.ShouldResizeDraggedImage = true;
                        HighlightRectHelper.Parent = new MultiPurposeToolBinding(Navigator.MultipurposeToolbar, this);
                        AnnotationCanvas.Render();
                        // Short-touch detection is switched on again, so the processor reports
                        // taps once more.
                        _matrixProcessor.PreventShortTouchDetection = false;

                        HighlightRectHelper.ShouldResizeDraggedImage = true;
                        HighlightRectHelper.ShowResizeHandle();
                        AnnotationCanvas.Render();
                    }


                    break;
                case TouchActionType.Moved:
                    //Lasso may sometimes miss the huge movement thus leading to an empty lasso select,
                    //if we draw the lasso on this move and move as shown by arrows
                    // O------------
                    // -o--------
                    // --o------
                    // .......o
                    //---|--->|
                    //The lasso will only move by 10 pixels almost after lasso ends. We must not
                    //draw the lasso on this move, but simply move,
                    //and draw the lasso on the next move together with the move.
                    if (AnnotationCanvas.IsLassoEndTouchEvent(args)) break;
                    if (!AnnotationCanvas.IsAnnotationMode) TranslateCanvasForFillMode(args, point);
                    AnnotationCanvas.OnTouch(args.Id, args.Type, point, args.DetectedTouchType);
                    if (!AnnotationsEnabled)
                    {
                        // The backing field is written directly, so the pending-text rule of
                        // IsLassoTooltipVisible does not run; the checkmark is hidden outright.
                        _isLassoTooltipVisible = false;
                        HideCheckmarkAnimation();
                    }
                    break;
                case TouchActionType.Released:
                    // The pen is set before the canvas gets the release, so the lasso tool type is
                    // corrected first.
                    SetCurrentPen();
                    AnnotationCanvas.OnTouch(args.Id, args.Type, point, args.DetectedTouchType);
                    // The text tool's tap shows the entry the text is typed in (or finishes the one shown).
                    if (ViewModel.Tool is TextClickDragTool)
                        PerformTextDraw(args);
                    break;
            }

            // Every press, move and release that passes the checks above is marked handled.
            args.Handled = true;
        }

        private void TranslateCanvasForFillMode(TouchActionEventArgs args, SKPoint point)
        {
            if (AnnotationCanvas.CurrentTool is not FillTool)
            {
                return;
            }

            // Translate returns true when the canvas moved; the canvas then resets for the new
            // scale or rotation and repaints.
            if (AnnotationCanvas.Translate(args.Id, args.Type, point))
            {
                AnnotationCanvas.ResetAnnotationCanvasForDifferentScaleOrRotation();
                AnnotationCanvas.Render();
            }
        }

        private void SetAnnotationToolForPencilInput()
        {
            // Only switches the flag on; RestoreStateAndSwitchToFillMode and Navigator_Tapped
            // switch it off.
            if (!AnnotationsFill)
            {
                AnnotationsFill = true;
            }
        }

        private void TouchEffectActionHandler(object sender, TouchActionEventArgs args)
        {
            // A drag of chosen preset symbols keeps the touch.
            if (PresetSymbols.PresetDragMode && PresetSymbols.SelectedPresetSymbols.Count != 0)
                return;

            // Touches meant only to annotate or only to navigate are not forwarded.
            if (args.HandlingMode == TouchHandlingMode.AnnotateOnly || args.HandlingMode == TouchHandlingMode.NavigateOnly)
                return;

            OnTouchEffectAction(sender, args);
        }

        private void PerformTextDraw(TouchActionEventArgs args)
        {
            if (!AnnotationsEnabled)
                return;

            var point = AnnotationCanvas.GetPoint(args.Id);

            // With the text colour palette open, the tap only closes it and shows the palette
            // again.
            if (_bottomTextToolView.IsTextColorPaletteOpen)
            {
                _bottomTextToolView.HideTextColorPalette(animate: true);
                _paletteView.IsVisible = true;
                args.Handled = true;
                return;
            }

            // An open dynamic symbol menu closes before the text is placed.
            HandleDynamicSymbolTapped(point);

            switch (args.Type)
            {
                case TouchActionType.Released:
                    SKPoint currentPoint = AnnotationCanvas.GetPoint(args.Id);

                    if (ViewModel.Tool is TextClickDragTool)
                    {
                        // A shown entry with text, whose bounds are not being computed, is
                        // finished by the tap. Example: a TextSize of 0, or bounds still
                        // processing, falls through to a new entry.
                        if (TryHandleExistingTextEntryOnTap(out TextEntry textEntry) &&
                            textEntry.TextSize > 0 &&
                            textEntry.IsBoundsCalculationProcessing is false)
                        {
                            FinishedTextEntry();
                            return;
                        }

                        // The size handler is dropped here and joined again by
                        // TransitionFromTextDrawToTextEntry, so the number of subscriptions stays
                        // as it was.
                        _bottomTextToolView.TextSizeChanged -= TextToolView_TextSizeChanged;
                        _bottomTextToolView.ResetBottomTextSizePickerListener();
                        TransitionFromTextDrawToTextEntry();
                    }

                    if (_bottomTextToolView.IsTextColorPaletteOpen)
                    {
                        SKPoint globalPoint = GetAbsoluteCoordinates(point);
                        _bottomTextToolView.ShowTextColorPaletteAtPoint(globalPoint);
                        _paletteView.IsVisible = false;
                        args.Handled = true;
                        return;
                    }

                    // 3.1 cm is about 1.22 inches; at 160 dpi that is about 195 pixels.
                    double textEntryWidthInPixels =
                        MetricConversionHelper.ConvertCentimetersToPixels(3.1, MeasureHelper.VerticalResolutionInDpi);
                    // The entry starts that far to the right of the tap: at 160 dpi, a tap at x
                    // 100 puts it near x 295.
                    double textEntryXCoordinate = currentPoint.X + (float) textEntryWidthInPixels;

                    // Passing true truncates an entry that would fall outside the visible page.
                    CreateOrMoveTextEntry(textEntryXCoordinate, currentPoint.Y, truncateIfOutside: true);
                    // The anchor is the entry point's canvas location, centred on both axes by the
                    // 0.5 factors.
                    _textTool.Anchor = AnnotationCanvas.GetLocationInCanvas(new SKPoint((float) textEntryXCoordinate, currentPoint.Y), x: 0.5f, y: 0.5f);

                    if (AnnotationCanvas.CurrentTextTool.TryGetTextEntryOffset(out SKPoint textEntryOffset))
                    {
                        this._textTool.WriteTextOffset(textEntryOffset);
                    }

                    // The layer opacity no longer drives the bottom text tool.
                    _addAnnotationLayer.ViewModel.LayerSettings.OpacityChanged -=
                        _bottomTextToolView.TextOpacityChanged;

                    break;
                case TouchActionType.Moved:
                    break;
            }

            args.Handled = true;
        }

        private void PresetSymbolChangedHandler(object sender, IPresetSymbolCollectionItemViewModel presetSymbolModel)
        {
            // A new preset symbol also detaches the text tool from the layer opacity.
            _addAnnotationLayer.ViewModel.LayerSettings.OpacityChanged -= _bottomTextToolView.TextOpacityChanged;
        }

        /// <summary>
        /// A page was skipped or shown again: the page turns pass over the skipped pages.
        /// </summary>
        private void BookmarkManager_PageSkipStateChanged(object sender, PageSkipStateChangedArgs e)
        {
            // An unknown page number, or no score, changes nothing.
            var page = _score?.Pages.FirstOrDefault(item => item.PageNumber == e.Page);
            if (page == null)
                return;
            page.IsSkippedPage = e.IsSkipped;
            // The skipped count is recounted over all pages each time.
            SetSkippedPages(_score.Pages);
        }

        /// <summary>
        /// The shape suggested for the last pen stroke is taken: it replaces the stroke.
        /// </summary>
        private void ShapeSuggestion_Clicked(object sender, EventArgs e)
        {
            var suggestions = _viewModelCopy.AnnotationViewModel.SuggestionModel;
            // Only the first suggested symbol is used, in place of the original stroke; the
            // suggestion is cleared either way.
            if (suggestions.Suggestion?.Symbols.FirstOrDefault() is { } shape)
                AnnotationCanvas.ReplaceWithShape(suggestions.Suggestion.OriginalSymbol, shape.SvgData);
            suggestions.Suggestion = null;
        }

        /// <summary>
        /// Shown while the view model's SmartString is set; its click takes the shape suggestion.
        /// </summary>
        private Button _shapeSuggestionButton;

        private void SetSkippedPages(IEnumerable<PageModel> pages)
        {
            var total = 0;
            var pagesCtl = pages.ToList().Count();
            foreach (var item in pages.Select((value, i) => new { index = i, content = value }))
            {
                if (item.content.IsSkippedPage == true) total++;
            }

            // Example: 10 pages with 2 skipped set SkippedPages to 2 and PageCount to 8. With
            // annotations off and PageCurrent 5, the indicator moves to (5 - 2) + 1 = 4.
            KdaView.SkippedPages = total;

            int visiblePageCount = pagesCtl - total;
            if (!AnnotationsEnabled) _pageIndicator.ProgressToPageNumber((KdaView.ViewState.PageCurrent-total)+1, visiblePageCount);
            _pageIndicator.PageCount = pagesCtl - total;
        }

        private void CheckStoreOfflineStatus(string instrumentId)
        {
            // The offline button follows the store's state for this instrument.
            var scoreIsOffline = Core.Services.ScoreStoreManager.Current.ScoreWithInstrumentIdIsStored(instrumentId);
            NavbarView.SetSaveOfflineButtonState(scoreIsOffline);
        }

        private void HandleCurrentPageChanged(object sender, CurrentPageChangedEventArgs e)
        {
            KdaView.OnPageChanged(new CurrentPageChangedEventArgs(e.CurrentPage));
            // After the view changes page, SetCurrentPen corrects the lasso's tool type.
            SetCurrentPen();
        }

        private void SetCurrentPen()
        {
            // Nothing changes in navigation mode.
            if (NavModeActive) return;
            AnnotationToolManager.Singleton.ResetCurrentLassoToCorrectToolType();
            if (AnnotationPen is not null)
            {
                // CursorType is assigned its own value, so its setter runs again with the current
                // cursor.
                AnnotationCanvas.CursorType = AnnotationCanvas.CursorType;
            }
        }

        private void StoreOffline_Tapped(object sender, EventArgs e)
        {
            // The stored state is read first and decides the direction: a stored score is removed,
            // any other is stored.
            var stored = Core.Services.ScoreStoreManager.Current.ScoreWithInstrumentIdIsStored(InstrumentId);
            _instrumentReactionView.ShowPop();

            if (stored)
            {
                AnalyticsShared.GetInstance().TrackScorePageUnsave();

                ViewModel.PreferredDataStorage.DeleteScoreInstrument(InstrumentId, ViewModel.MovementNumber);
                NavbarView.SetSaveOfflineButtonState(false);
                // Removal is reported to the navigation messenger when the application and
                // messenger exist.
                GatewayApplication.Current?.NavigationMessenger?.OnScoreUnsaved();
            }
            else
            {
                AnalyticsShared.GetInstance().TrackScorePageSave();
                // The button shows the score as stored at once, before StartOfflineStorageProcess,
                // which is not awaited, has done anything.
                NavbarView.SetSaveOfflineButtonState(true);
                StartOfflineStorageProcess();
            }
        }

        private void ImportAnnotationsTapped(object sender, EventArgs e)
        {
            _paletteView.Position = AnnotationPalette.Closed;
            _instrumentReactionView.ShowPop();
            // The overlay gets the page, the instrument and the temporary cache; the page keeps no
            // reference to it.
            var twoZero = new ImportOverlay(this, InstrumentId, AnnotationCache.TemporaryAnnotationCache);
        }

        private void Help_Tapped(object sender, EventArgs e)
        {
            // The complete/cancel stack is moved aside and its field cleared, so code reading
            // _stackLayoutCompleteCancel finds null while help shows.
            _completeCancelFrameTemporarily = _stackLayoutCompleteCancel;
            _stackLayoutCompleteCancel = null;
            _paletteView.Position = AnnotationPalette.Closed;
            _instrumentReactionView.ShowPop();

            // The nav bar stays up with no delayed close, and its gesture recognizers are removed.
            _backButtonNavBar.AlwaysVisible = true;
            _backButtonNavBar.NavBarClosedDelayed = null;
            _navbarWithSubNavBar.GestureRecognizers.Clear();
            _navbarWithSubNavBar.IsVisible = true;
            // The reaction view's open state is read before the view hides, and is handed to the
            // overlay options.
            var instrumentReactionViewIsVisible = _instrumentReactionView.IsOpen;
            _instrumentReactionView.IsVisible = false;
            NavBarViewModel.ShowUtilitySubNavbar();
            ShowMenuHints();

            // The assistant is built with the page, fresh options, the gesture processor and a
            // trigger type; the page keeps no reference to it.
            var osAssistant = new OverlayStateAssistant(this, new OverlayOptionsViewModel(Plugin.Settings.CrossSettings.Current) { InstrumentReactionViewIsVisible = instrumentReactionViewIsVisible}
                , _matrixProcessor,
                StateSwitchAssistantTriggeredByType.StateSwitchAssistantTriggeredFromDynamicSymbols);
            // Moved down 8 units, the same offset as the navigation-mode KdaView.
            _songLayoutHint.TranslationY = 8;
            _fullPageHintLabel.TranslationY = 8;

            AnalyticsShared.GetInstance().TrackScorePageHelp();
        }

        private void Navigator_Tapped(object sender, EventArgs e)
        {
            // Marks the nav button as tapped and re-enables navigator handling before either
            // branch runs.
            _isNavButtonTapped = true;
            _instrumentReactionView.ShowPop();
            _navigatorView.PreventingNavigatorHandling = false;

            _titleBar.InViewerMode = true;

            if (!NavModeActive)
            {
                // Outside navigation mode the tap toggles the navigator. It closes when the
                // overlay toggle shows its gesture feedback or the navbar is hidden;
                // NavigatorTapGesture copies NavbarView's visibility just before this handler
                // runs.
                if ((_customOverlayToggleView.IsVisible && _customOverlayToggleView.GestureFeedbackVisible) || !_navbarWithSubNavBar.IsVisible)
                {
                    // Closing: the palette returns, the back bar fades out, every navigator view
                    // hides, and the navigation areas show.
                    ShowPalleteSilent();
                    _backButtonNavBar.Opacity = 0;
                    
                    MultiPurposeToolAssistant.ManageVisibilityOfMultiPurposeToolTapped(HighlightRectHelper.TintedOverlayView);
                    _customOverlayToggleView.IsVisible = false;
                    _navigatorView.IsVisible = false;
                    _navigatorView.IsClosed = true;
                    _navbarWithSubNavBar.IsVisible = false;
                    _navigatorView.GestureFeedbackVisible = false;
                    _backButtonNavBar.AlwaysVisible = false;
                    _isNavButtonTapped = false;
                    ShowNavigationAreas();
                }
                else
                {
                    // Opening: the areas show, the back bar fades in, the default sub navbar,
                    // overlay toggle and navigator show, and the navigator popup opens.
                    ShowNavigationAreas();
                    _backButtonNavBar.Opacity = 1;
                    if (!(_navbarWithSubNavBar.NavDefaultView.StackLayouts.First() is NavDefaultViewItemCollection))
                        NavBarViewModel.ShowDefaultSubNavbar();
                    _navbarWithSubNavBar.IsVisible = true;
                    _navbarWithSubNavBar.BackButton.IsVisible = false;
                    NavBarViewModel.ShowDefaultSubNavbar();
                    _customOverlayToggleView.IsVisible = true;
                    _customOverlayToggleView.GestureFeedbackVisible = true;
                    _navigatorView.IsVisible = true;
                    _navigatorView.IsClosed = false;
                    ShowNavigatorPopup();
                    _backButtonNavBar.AlwaysVisible = true;
                    _backButtonNavBar.NavBarClosedDelayed = null;
                    _autoPlayBanner.FadeHide();
                    // First throws InvalidOperationException when the navigator holds no
                    // NavigationHintOverlay child.
                    var navigationHintSubNavPaneOverlay = _navigatorView.GetChildren().OfType<NavigationHintOverlay>().First();
                    navigationHintSubNavPaneOverlay.NavigationLabelsVisible = false;

                    // With read-only tools, a camera banner decorator is built on the page.
                    if (AnnotationsEnabled == false)
                    {
                        //Create a new instance and pass in the root layout
                        var _ = new ProceedToCameraBannerOverlayDecorator(this);
                    }
                }

                // Both branches close the navigation settings before returning.
                HideNavBarSettingsNavMode();
                return;
            }

            _backButtonNavBar.Opacity = 1;
            _bookmarkControl.HideAll();
            const NavigationMode navigationMode = NavigationMode.Bars;
            // In navigation mode the tap switches the view to Bars and closes both layer
            // presenters.
            KdaView.ViewState.SetNavigationMode(navigationMode);
            NavigationOptionsViewModel.NavigationMode = navigationMode;
            _addAnnotationLayer.UnsetPresenter();
            _annotationLayers.UnsetPresenter(); // Excluded from the above call since the crash continued
            _backButtonNavBar.NavBarClosedDelayed = null;
            _backButtonNavBar.AlwaysVisible = true;

            _navbarWithSubNavBar.IsVisible = true;
            // The sub navbar toggles: a default item collection on top gives the utility bar,
            // anything else gives the default bar.
            if ((_navbarWithSubNavBar.NavDefaultView.StackLayouts.First() is NavDefaultViewItemCollection))
                NavBarViewModel.ShowUtilitySubNavbar();
            else
                NavBarViewModel.ShowDefaultSubNavbar();
            _navbarWithSubNavBar.BackButton.IsVisible = true;

            HidePalleteSilent();
            AnnotationStateToolbar.StartState();
            // Fill is switched off as the navigator opens.
            AnnotationsFill = false;
            ShowNavigatorPopup();

        }

        /// <summary>
        /// The navigator's parts and playlists show over the score; as the popup closes, the page's navigator
        /// closes too, so that the next click on the Navigator button opens both again.
        /// </summary>
        private void ShowNavigatorPopup()
        {
            // The navigation service is resolved on each call.
            var navigationService = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();
            EventHandler<MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs> closed = null;
            // The handler removes itself only at the first close of a NavigatorPopupViewModel;
            // closes of other view models pass through and leave it joined.
            closed = (sender, e) =>
            {
                if (!(e.ViewModel is NavigatorPopupViewModel))
                    return;
                navigationService.AfterClose -= closed;
                // Outside navigation mode, a navigator still open is closed through
                // Navigator_Tapped, so the page follows the popup.
                if (!NavModeActive && !_navigatorView.IsClosed)
                    Navigator_Tapped(this, EventArgs.Empty);
            };
            navigationService.AfterClose += closed;
            navigationService.Navigate<NavigatorPopupViewModel>();
        }

        private void NavigatorAutoplayHandler(object sender, bool enabled)
        {
            _autoPlayBanner.IsVisible = enabled;
            // The banner's visibility follows autoplay; it animates in only in Hints mode and out
            // otherwise.
            if (KdaView.ViewState.NavigationMode.Equals(NavigationMode.Hints))
            {
                _autoPlayBanner.TriggerShow();
            }
            else
            {
                _autoPlayBanner.TriggerHide();
            }
        }

        private void CheckBoundsForPagePrevNext(Point point)
        {
            // DO NOT CHANGE ORDER OF IFs. For page prev/next, check bounds against >_cover status<.
            if (_pagePrevNavigationAreaBounds.Contains(point))
            {
                // Example: current page 4 turns to 3 here and to 5 below. Unlike the swipe and
                // button paths, the skipped pages are not subtracted.
                _pagePrevButton.ShowNavButtonShadow();
                KdaView.OnPageChanged(new CurrentPageChangedEventArgs(KdaView.CurrentPage.PageModel.PageNumber - 1));
                MoveToPreviousPage(true);
            }

            // The two tests are independent, so a point inside both areas triggers both turns.
            if (_pageNextNavigationAreaBounds.Contains(point))
            {
                _pageNextButton.ShowNavButtonShadow();
                KdaView.OnPageChanged(new CurrentPageChangedEventArgs(KdaView.CurrentPage.PageModel.PageNumber + 1));
                MoveToNextPage();
            }
        }

        private void CloseBookmarkManager()
        {
            // With the add-layer dialog presenting, the panels close and the cache reloads;
            // otherwise the dialog's view model closes.
            if (_addAnnotationLayer.Mode != AddAnnotationLayerMode.PresenterHidden)
            {
                HideAnnotatonLayers();
                UpdateBookmarkLayerVisibility(KdaView.ViewState.KdaRenderMatrix);
                LoadCache();
            }
            else
                _addAnnotationLayer.ViewModel.Close();


            _bookmarkControl.HideAll();
            _bookmarkControl.IsVisible = false;

            if (_annotationLayers.JustOpenedLayerGuid != Guid.Empty)
            {
                // A layer just opened from the list is opened on the control, the marker is
                // cleared, and the list refreshes.
                _bookmarkControl.OpenLayer(_annotationLayers.JustOpenedLayerGuid);
                _annotationLayers.JustOpenedLayerGuid = Guid.Empty;
                _annotationLayers.ViewModel.OnLayerUpdated(this);
            }
            else
            {
                // Otherwise the bookmark selection is cleared and the bookmarks are refreshed.
                _bookmarkControl.JustSelectedBookmarkGuid = Guid.Empty;
                RefreshBookmarks();
            }

            _bookmarkControl.UnhighlightBookmarkLayouts();
        }

        private void _matrixProcessor_Panned(object sender, TouchPannedEventArgs e)
        {
            // Example: a previous Y of 120 and a translation Y of 100 give 20, so the state
            // becomes SuggestedOpen; -20 closes it, and 0 keeps it.
            var diffY = _previousPanningPoint.Y - e.Translation.Y;
            // The point is kept even while the manager is open, so the next move is measured from
            // here.
            _previousPanningPoint = e.Translation;
            if (_bookmarkControl.BookmarkPositionState.DragState.Equals(BookmarkState.Open))
            {
                return;
            }

            //PLEASE NOTE THAT this needs to be one (!) session, means diff between is TouchMove per TouchMove, but also expect that TouchStart no matter what means presetting 0
            _bookmarkControl.BookmarkPositionState.DragState = diffY > 0 ? BookmarkState.SuggestedOpen : diffY < 0 ? BookmarkState.Closed : _bookmarkControl.BookmarkPositionState.DragState;
        }

        private void EnableAnnotations()
        {
            _matrixProcessor.TouchEffectAction += OnTouchEffectAction;
        }

        private void SetAutoPlayBannerVisibility()
        {
            // The banner can show only outside navigation mode, in Hints mode, and with no lasso
            // selection in progress; then autoplay decides.
            var autoPlayBannerVisible = !NavModeActive &&
                                        KdaView.ViewState.NavigationMode == NavigationMode.Hints &&
                                        !AnnotationToolManager.Singleton.SelectionInProgress;

            if (ViewModel.AutoplayStatus && autoPlayBannerVisible)
            {
                _autoPlayBanner.FadeShow();
            }
            else
            {
                _autoPlayBanner.FadeHide();
            }
        }

        /// <summary>
        /// Event handler for when the next page button on the autoplay banner is tapped
        /// </summary>
        private void AutoPlayBannerNextTapHandler(object sender, EventArgs e)
        {
            // The banner's next button runs autoplay once and is tracked.
            ViewModel.RunOneTimeAutoPlayCommand();
            AnalyticsShared.GetInstance().TrackAutoPlayBannerNext();
        }

        private void OnKeyPressAction(object sender, KeyPressEventArgs e)
        {
            // Only Escape and Delete are handled; other keys pass through.
            switch (e.Type)
            {
                case KeyPressActionType.Escape:
                    OnEscapeKeyPressed(e);
                    break;
                case KeyPressActionType.Delete:
                    OnDeleteKeyPressed(e);
                    break;
            }
        }

        public void ResetLasso(bool releaseFocus = false)
        {
            // The tooltip is hidden through IsLassoTooltipVisible, so the pending checkmark rule
            // applies.
            AnnotationCanvas.ResetLasso(releaseFocus);
            IsLassoTooltipVisible = false;
            // With a finished text entry pending, the nav bar is held visible.
            if (_isTextEntryFinishedPending)
                _backButtonNavBar.AlwaysVisible = true;
        }

        public void PositionLassoTooltip()
        {
            // Example: nav bar at TranslationY 0 and 40 high, page translation 0, KdaView
            // translation (10, 8): translate is (10, -32), so the popup sits at (90, 132).
            var navbarHeight = _backButtonNavBar.TranslationY + _backButtonNavBar.Height;
            var translateX = TranslationX + KdaView.TranslationX;
            var translateY = TranslationY + KdaView.TranslationY - navbarHeight;
            _suggestionPopup.TranslationX = -translateX + 100;
            _suggestionPopup.TranslationY = -translateY + 100;
        }

        public void ShowLassoTooltip()
        {
            // Each call joins both handlers. ResetTooltipHighlight drops the long-touch one, and
            // HighlightTooltip drops the focus one.
            _matrixProcessor.LongTouchReleased += _matrixProcessor_LongTouchReleased;
            _textViewLasso.Focused += FingersReleased;
            _suggestionPopup.IsVisible = true;
            PositionLassoTooltip();
        }

        public void TranslateLassoTooltip(float x, float y)
        {
            _suggestionPopup.TranslationX = x;
            _suggestionPopup.TranslationY = y;
        }

        public void HighlightTooltip()
        {
            // While highlighted, focusing the lasso entry no longer hides the popup;
            // ResetTooltipHighlight joins that handler again.
            _textViewLasso.Focused -= FingersReleased;
        }

        public void ResetTooltipHighlight()
        {
            _textViewLasso.Unfocus();
            _matrixProcessor.LongTouchReleased -= _matrixProcessor_LongTouchReleased;
            _textViewLasso.Focused += FingersReleased;
        }

        private void SuggestionPopup_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsVisible changes matter, and only a popup that has just become visible takes
            // focus.
            if (e.PropertyName != nameof(IsVisible))
            {
                return;
            }

            if (!_suggestionPopup.IsVisible)
            {
                return;
            }

            _suggestionPopup.Focus();
        }

        private void ShowAndPositionLayersListPopup()
        {
            // The nav bar shows first, then the layers list.
            ShowNavBar();
            _navBarLayersListView.IsVisible = true;

            const int verticalGap = 0;
            // The list's recorded top and its requested height decide whether it reaches below the
            // score view.
            var y = _navBarLayersListViewBounds.Y;

            var height = _navBarLayersListView.HeightRequest;

            // Not lower than 1/3 of the canvas.
            if (y + height > _kdaViewBounds.Height)
            {
                // When y plus height passes the view's height, the height request is cut. Example:
                // a top of 500 and a height of 400 in a view 700 high passes it.
                height = _kdaViewBounds.Height.Diff(y + verticalGap);
                _navBarLayersListView.HeightRequest = height; // Hopefully sets a fitting height
            }

            // The highlight handles are repositioned after the list moves.
            _highlightRectHelper.PositionHandles();
        }

        void TextToolView_TextSizeChanged(TextToolView sender, TextSizeChangedEventArgs e)
        {
            // A size of 0 is ignored.
            if (e.NewSize == 0) return;

            _textTool.ResizeText(e.NewSize);

            // With forceUpdate true, the entry is repositioned whatever updatePosition is.
            bool updatePosition = e.CaretPositioned is false;
            ReAllocateTextEntryAndHandlesIfNecessary(updatePosition, forceUpdate: true);
        }

        void TextToolView_TextColorChanged(TextToolView sender, TextColorChangedEventArgs e)
        {
            // The colour change plays the text tool's animation and applies the colour. The text
            // mode then ends, which shows the palette again, and the pending flag is cleared.
            _bottomTextToolView.ShowAnimation();
            _paletteView.IsVisible = false;

            _textTool.ChangeColor(e.TextColor);
            TransitionOutTextAndRestoreTextDrawMode();
            _isTextEntryFinishedPending = false;
        }

        private void TextToolView_TextEntryFinished(object sender, EventArgs e)
        {
            // An entry with no content in either view is deleted, and the text mode ends without a
            // checkmark.
            if (_textTool.TextEntry?.IsNil is true || _bottomTextToolView.TextEntry?.IsNil is true)
            {
                DeleteTextEntry();
                TransitionOutTextAndRestoreTextDrawMode();
                return;
            }

            _textTool.TextEntry.IsEditingMode = _bottomTextToolView.TextEntry.IsEditingMode = false;
            // The flag keeps the checkmark through one tooltip hide (see IsLassoTooltipVisible).
            _isTextEntryFinishedPending = true;

            ShowAnimation(this);

            void ScrollTextIntoView()
            {
                // The flag is cleared once the fade is over. The entry is checked again, because
                // it may have emptied meanwhile.
                _isTextEntryFinishedPending = false;

                if (_textTool.TextEntry?.IsNil is true || _bottomTextToolView.TextEntry?.IsNil is true)
                {
                    DeleteTextEntry();
                    TransitionOutTextAndRestoreTextDrawMode();
                    return;
                }

                _textTool.TextEntry.IsEditingMode = _bottomTextToolView.TextEntry.IsEditingMode = false;

                // The scroll helper gets callbacks to move the canvas, restore fill mode, lay out
                // again, and read and set editing mode on both entries.
                ScrollHandleTextDraw scrollHandleText = ScrollHandleTextDraw.MakeInstance(
                    _textTool,
                    translateCanvas3D: TranslateCanvas3D,
                    releaseTranslateCanvasSpecifier: RestoreStateAndSwitchToFillMode,
                    releaseTranslateCanvasSpecifierForWeakDependency: (PointF viewPortCenter) => ReleaseTranslateCanvas(),
                    getTextEntryIsEditingMode: () => _textTool.TextEntry.IsEditingMode,
                    setTextEntryIsEditingMode: (bool isEditingMode) => _textTool.TextEntry.IsEditingMode = _bottomTextToolView.TextEntry.IsEditingMode = isEditingMode,
                    paletteView: _paletteView);

                _textTool.ScrollTextAreaIntoViewIfNecessary(scrollHandleText);
            }

            // Runs after the 250 ms fade, or at once when no fade has started.
            InvokeWhenTextEntryAnimationCompleted(ScrollTextIntoView);
        }

        private void ResizeHandle_Panning(object sender, PanUpdatedEventArgs e)
        {
            // The resize handles move first, then the move and remove handles; the keyboard
            // suggestions follow when the bottom tool shows.
            _textTool.OnResizeHandlePanned(e);

            PositionResizeHandleHorizontally();
            PositionResizeHandleVertically();
            PositionMoveHandle();
            PositionTextRemoveHandle();

            if (_bottomTextToolView.IsVisible)
                BottomTextToolView_Focused();
        }

        private void MoveHandle_PanGestureEnded()
        {
            _textTool.OnMoveHandleGestureEnded();
        }

        private void MoveHandle_Panning(object sender, PanUpdatedEventArgs e)
        {
            // Same steps as for resizing, but with the move handle positioned first.
            _textTool.OnMoveHandlePanned(e);

            PositionMoveHandle();
            PositionResizeHandleHorizontally();
            PositionResizeHandleVertically();
            PositionTextRemoveHandle();

            if (_bottomTextToolView.IsVisible)
                BottomTextToolView_Focused();
        }

        private void PositionTextHandles()
        {
            _textTool.PositionTextHandles();
        }

        private void PositionResizeHandleHorizontally()
        {
            _textTool.PositionResizeHandleHorizontally();
        }

        private void PositionResizeHandleVertically()
        {
            _textTool.PositionResizeHandleVertically();
        }

        private void PositionMoveHandle()
        {
            _textTool.PositionMoveHandle();
        }

        private void PositionTextRemoveHandle()
        {
            _textTool.PositionTextRemoveHandle();
        }

        private void BottomTextToolView_Focused()
        {
            // Only a visible entry places the suggestions, using its right edge and the bottom
            // tool's height.
            if (_textViewTextEntry.IsVisible is false)
                return;

            double rightSideTextEntryCoordinate = _textViewTextEntry.Bounds.Right;
            double bottomTextToolHeight = _bottomTextToolView.Height;

            _bottomTextToolView.SetTextEntryKeyboardSuggestionsCoordinates(rightSideTextEntryCoordinate, bottomTextToolHeight);
        }

        private void EqualizeTextEntryCoordinates()
        {
            _textTool.EqualizeTextEntryCoordinates();
        }

        private void CreateOrMoveTextEntry(double textEntryXCoordinate, double textEntryYCoordinate, bool truncateIfOutside = false)
        {
            // The page border and centre are given to the tool before the entry is placed, so
            // truncation uses the current page.
            var centerPagePoint = getCenterOfScorePageOnCanvas();
            var offset = CalculateVisibleScorePageOnCanvasBounds();

            _textTool.SetVisibleScorePageBorder(offset.Top, offset.Right, offset.Bottom, offset.Left);
            _textTool.SetPageCenterCoordinates(centerPagePoint.X, centerPagePoint.Y);

            _textTool.CreateOrMoveTextEntry(textEntryXCoordinate, textEntryYCoordinate, truncateIfOutside);
        }

        private void TextEntrySizeChanged(object sender, EventArgs e)
        {
            // After a size change, the entry moves only while its anchor is valid.
            bool updatePosition = _textTool.AnchorIsValid;
            ReAllocateTextEntryAndHandlesIfNecessary(updatePosition);
        }

        private void RepositionTextEntry()
        {
            // The entry moves first, then its handles and the keyboard suggestions follow.
            _textTool.MoveTextEntry();

            PositionTextHandles();
            BottomTextToolView_Focused();
        }

        private void FinishedTextEntry()
        {
            // Finishing hides the checkmark and clears the pending flag, so a later tooltip hide
            // has nothing left to keep.
            HideCheckmarkAnimation();
            _textTool.FinishedTextEntry();
            _isTextEntryFinishedPending = false;
        }

        private void OnDeleteTextEntry()
        {
            DeleteTextEntry();
            TransitionOutTextAndRestoreTextDrawMode();
        }

        /// <summary>
        /// Example: true with the nav bar shown 40 high sets a top padding of 40; with the bar
        /// hidden, 0. The height is read only when the flag changes, so later nav bar changes are
        /// not followed.
        /// </summary>
        public static readonly BindableProperty HasToolbarOffsetProperty = BindableProperty.Create("HasToolbarOffset", typeof(bool), typeof(ScorePage), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ScorePage) bindable).Padding = new Thickness(0, (bool) newValue ? ((ScorePage) bindable).TopNavBarHeight : 0, 0, 0));

        /// <summary>
        /// Raised at the end of every OnSizeAllocated.
        /// </summary>
        public event EventHandler LayoutChanged;

        /// <summary>
        /// Height of the navigation bar over the score, 0 while it is hidden.
        /// </summary>
        public double TopNavBarHeight => _backButtonNavBar.IsVisible ? _backButtonNavBar.Height : 0;

        /// <summary>
        /// Size of the score view as laid out.
        /// </summary>
        public Size LayoutSize => new Size(KdaView.Width, KdaView.Height);

        /// <summary>
        /// Device pixels per layout unit.
        /// </summary>
        private double DisplayDensity => Device.Info.ScalingFactor;

        /// <summary>
        /// Cleared by ClearState and at the start of OpenScore; set at OpenScore's end and by
        /// Navigation_Mode_Tapped; polled by InvokeWhenPageReady.
        /// </summary>
        private bool _isPageReady;
        /// <summary>
        /// Set by Navigation_Mode_Tapped and Navigator_Tapped, and cleared by Navigator_Tapped's
        /// closing branch.
        /// </summary>
        private bool _isNavButtonTapped;
        /// <summary>
        /// True from a finished text entry until its checkmark has played and the scroll runs;
        /// FinishedTextEntry, a colour change or one tooltip hide clears it earlier.
        /// </summary>
        private bool _isTextEntryFinishedPending;
        /// <summary>
        /// The last pan translation, used for the vertical difference in _matrixProcessor_Panned.
        /// </summary>
        private Point _previousPanningPoint;
        /// <summary>
        /// Zero until UpdateNavigationAreas first runs; its height gates
        /// InvokeWhenPageAndBoundsReady.
        /// </summary>
        private Rectangle _kdaViewBounds;
        /// <summary>
        /// The area above an open bookmark manager, in page units, rebuilt on each size allocation.
        /// </summary>
        private Rectangle _bookmarkToolBounds;
        private Rectangle _navBarLayersListViewBounds;
        /// <summary>
        /// Copied from the views by UpdateNavigationAreas on each paint and size change, and tested
        /// by the tap handlers.
        /// </summary>
        private Rectangle _pagePrevNavigationAreaBounds;
        private Rectangle _pageNextNavigationAreaBounds;
        private Rectangle _pagePrevButtonBounds;
        private Rectangle _pageNextButtonBounds;

        /// <summary>
        /// Holds every view; the KdaView setter keeps the score view at index 0.
        /// </summary>
        private Grid _rootLayout;
        private KdaView _kdaView;
        private BoxView _pagePrevNavigationArea;
        private BoxView _pageNextNavigationArea;
        private BoxView _kdaViewDoubleTapNavigationArea;
        private BoxView _paletteBackground;
        private Label _songLayoutHint;
        private Label _fullPageHintLabel;
        private Frame _prevButtonFrame;
        private Frame _nextButtonFrame;
        private Frame _buttonFrame;
        /// <summary>
        /// Help_Tapped moves the complete/cancel stack here.
        /// </summary>
        private StackLayout _completeCancelFrameTemporarily;
        private StackLayout _stackLayoutCompleteCancel;
        private Button _navBarLayersBtn;
        private Button _bookmarkIconButton;
        private ContentView _bottomToolbar;
        private ContentView _bottomExportToolbar;
        private VisibilityTracker _suitableForScoreOptionsToolbarTracker;
        private VisibilityTracker _bottomToolbarVisibilityTracker;
        private CustomOverlayToggleView _customOverlayToggleView;
        private NavigationOptionsView _navigationOptionsView;
        private NavBottomSheet _navBottomSheet;
        private ContentView _setupAnnotationsToolbarOverlay;
        private ContentView _dsOverlay;
        private ContentView _annotationsActionsButtonsOverlay;
        private ContentView _pageViewButtonsOverlay;
        private ContentView _suggestionPopup;
        private ListView _navBarLayersListView;
        private Entry _textViewLasso;
        private PaletteView _paletteView;
        private PageIndicator _pageIndicator;
        private PageNavigationButton _pagePrevButton;
        private PageNavigationButton _pageNextButton;
        private BackButtonNavBar _backButtonNavBar;
        private NavigationHintOverlay _navigationHintOverlay;
        private BookmarkControl _bookmarkControl;
        private AnnotationLayers _annotationLayers;
        private AddAnnotationLayer _addAnnotationLayer;
        private TitleBar _titleBar;
        private NavigatorView _navigatorView;
        private InstrumentReactionView _instrumentReactionView;
        private AutoPlayBanner _autoPlayBanner;
        /// <summary>
        /// Turns the touches _touchEffect reports into taps, swipes, pans and matrix changes.
        /// </summary>
        private TouchManipulationProcessor _matrixProcessor;
        private TextToolView _bottomTextToolView;
        private Controls.DynamicSymbols.DynamicSymbolsView DynamicSymbols;
        private AnnotationStateToolbar AnnotationStateToolbar;
        private NavBarViewModel NavBarViewModel;
        private NavbarView NavbarView;
        private NavbarWithSubNavBar _navbarWithSubNavBar;
        /// <summary>
        /// NavigatorTapGesture belongs to the viewer's Navigator button. In navigation mode
        /// CloserTapGesture replaces it, and OpenTapGesture sits on the navigation-mode button.
        /// </summary>
        private TapGestureRecognizer NavigatorTapGesture;
        private TapGestureRecognizer CloserTapGesture;
        private TapGestureRecognizer OpenTapGesture;

        /// <summary>
        /// The score view; a new one replaces the old one in the page layout.
        /// </summary>
        private KdaView KdaView
        {
            get => _kdaView;
            set
            {
                // The old view leaves the layout and gives up the touch effect. No event
                // subscriptions move, so callers join them on the new view.
                if (_kdaView != null)
                {
                    _rootLayout.Children.Remove(_kdaView);
                    _kdaView.Effects.Remove(_touchEffect);
                }
                _kdaView = value;
                if (value != null)
                {
                    // Index 0 puts the score under every overlay in the layout.
                    _rootLayout.Children.Insert(0, value);
                    value.Effects.Add(_touchEffect);
                    // The score is rendered onto the new view's canvas.
                    AnnotationCanvas?.CheckCanvasWidthAndHeight();
                }
            }
        }

        /// <summary>
        /// Whether the annotation tool fills; set by pencil input, cleared by the navigator.
        /// </summary>
        private bool AnnotationsFill { get; set; }

        /// <summary>
        /// Whether the navigation mode is on; ConfigureNavModeUI switches it.
        /// </summary>
        private bool NavModeActive => _navigationOptionsView.IsNavigationModeActive;

        /// <summary>
        /// Leaves the navigation mode entered by Navigation_Mode_Tapped: its UI goes and taps and
        /// double taps work as in the viewer again.
        /// </summary>
        private void CloseNavigationMode()
        {
            if (!NavModeActive)
                return;
            // ConfigureNavModeUI clears the flag NavModeActive reads.
            ConfigureNavModeUI(false);
            // Reverses the handler changes Navigation_Mode_Tapped made; the KdaView created for
            // the mode stays in place.
            _matrixProcessor.Tapped -= MatrixProcessorNavMode_Tapped;
            _matrixProcessor.MouseScrolled -= MatrixProcessorMouseScrolled;
            _matrixProcessor.DoubleTapped += _matrixProcessor_DoubleTapped;
            _titleBar.InViewerMode = true;
            // The viewer's Navigator button shows again with its own tap, which Navigation_Mode_Tapped gave to the dynamic symbols.
            NavbarView.GetNavButton().IsVisible = true;
            NavbarView.GetNavButtonInNavigationMode().IsVisible = false;
            NavbarView.GetNavButton().TapGestureRecognizers.Clear();
            NavbarView.GetNavButton().TapGestureRecognizers.Add(NavigatorTapGesture);
        }

        /// <summary>
        /// Set once the score view has painted its page.
        /// </summary>
        private bool FullyRendered { get; set; }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // Set on every paint.
            FullyRendered = true;
            // Each paint copies the views' bounds, which unblocks InvokeWhenPageAndBoundsReady.
            UpdateNavigationAreas();
        }

        private Label _checkmark;
        /// <summary>
        /// Starts as a completed task, so InvokeWhenTextEntryAnimationCompleted runs at once when
        /// no fade has begun.
        /// </summary>
        private Task _checkmarkAnimation = Task.CompletedTask;

        /// <summary>
        /// Fades the checkmark in over the given view, confirming a finished text entry.
        /// </summary>
        private void ShowAnimation(VisualElement host)
        {
            // Placed at the host's translation and fully transparent, then faded to opaque over
            // 250 ms.
            _checkmark.TranslationX = host.TranslationX;
            _checkmark.TranslationY = host.TranslationY;
            _checkmark.Opacity = 0;
            _checkmark.IsVisible = true;
            _checkmarkAnimation = _checkmark.FadeTo(1, 250);
        }

        private void HideCheckmarkAnimation()
        {
            // Only visibility changes; a running fade carries on.
            _checkmark.IsVisible = false;
        }

        /// <summary>
        /// Runs the action once the checkmark animation has finished.
        /// </summary>
        private async void InvokeWhenTextEntryAnimationCompleted(Action action)
        {
            // An async void method, so the caller does not wait; the action runs after the fade.
            await _checkmarkAnimation;
            action();
        }

        /// <summary>
        /// Keeps the autoplay banner just above the bottom tool bar.
        /// </summary>
        private void AutoPlayBannerRelativeLayout()
        {
            // Example: a bottom toolbar 56 high moves the banner up 56; with no toolbar, 0.
            _autoPlayBanner.TranslationY = -(_bottomToolbar?.Height ?? 0);
        }

        /// <summary>
        /// A tap in navigation mode. The viewer's tap handler, which stays joined, already turns the page at a
        /// navigation area and closes the mode's overlays (_matrixProcessor_Tapped), so nothing is done twice here.
        /// </summary>
        private void MatrixProcessorNavMode_Tapped(object sender, TouchTappedEventArgs e)
        {
        }

        /// <summary>
        /// Maps a point of the view (in pixels) onto the score page.
        /// </summary>
        private SKPoint CalculateSkTouchPoint(Point locationInDensity)
        {
            // Example: with scale 2 and translation (100, 50), the pixel (300, 250) maps to the
            // page point (100, 100).
            return KdaView.ViewState.KdaRenderMatrix.Invert().MapPoint((float) locationInDensity.X, (float) locationInDensity.Y);
        }

        /// <summary>
        /// Maps a point of the score page onto the view.
        /// </summary>
        private SKPoint GetAbsoluteCoordinates(SKPoint point)
        {
            // The reverse mapping: the page point (100, 100) goes back to (300, 250).
            return KdaView.ViewState.KdaRenderMatrix.MapPoint(point);
        }

        /// <summary>
        /// Moves the score so that its content (the pages laid out) sits in the middle of the view,
        /// shifted by the point, in the view's pixels: (0, 0) centres it.
        /// </summary>
        private void CenterCanvasToPoint(float x, float y)
        {
            var bounds = Mvx.IoCProvider.Resolve<IContentBoundsService>();
            // Example: a view 400 wide at density 2 is 800 pixels. Content from 100 to 500 gives
            // dx = (800 - 100 - 500) / 2 = 100, placing it from 200 to 600, centred.
            var dx = (float) (KdaView.Width * DisplayDensity - bounds.Left - bounds.Right) / 2 + x;
            var dy = (float) (KdaView.Height * DisplayDensity - bounds.Top - bounds.Bottom) / 2 + y;
            // The content bounds in the shared service move by the same amount as the canvas.
            bounds.SetContentBounds(bounds.Left + dx, bounds.Top + dy, bounds.Right + dx, bounds.Bottom + dy);
            TranslateCanvas3D(dx, dy);
        }

        private IEnumerable<int> GetVisiblePages()
        {
            return KdaView.ViewState.CurrentVisiblePages;
        }

        /// <summary>
        /// In navigation mode only the current page is worked on.
        /// </summary>
        private IEnumerable<int> GetNavigationModeSelectedPages()
        {
            // A single page, the current one.
            return new[] { KdaView.ViewState.PageCurrent };
        }

        /// <summary>
        /// Closes the layer list and the layer dialog if either is open.
        /// </summary>
        private void HideAndCheckAnnotationLayerUI()
        {
            // Closes the panels only when one is open.
            if (_annotationLayers.IsVisible || _addAnnotationLayer.IsVisible)
                HideAnnotatonLayers();
        }

        /// <summary>
        /// The annotation mode button of the nav bar: back from the navigation mode to annotating.
        /// </summary>
        private void AnnotationModeTapped(object sender, EventArgs e)
        {
            // Both annotation-mode handlers run for one tap: this one ends the mode and opens the
            // palette; NavbarViewOnAnnotationModeTapped unchecks the nav bar state.
            CloseNavigationMode();
            ShowPalleteSilent();
        }

        /// <summary>
        /// The nav bar's own state follows the annotation mode button.
        /// </summary>
        private void NavbarViewOnAnnotationModeTapped(object sender, EventArgs e)
        {
            NavBarViewModel.NavigationModeActive = false;
            NavBarViewModel.NavigationModeButtonChecked = false;
        }

        /// <summary>
        /// Outside the navigation mode its settings (options and bottom sheet) are closed.
        /// </summary>
        private void HideNavBarSettingsNavMode()
        {
            // The bottom sheet and the options view both close.
            _navBottomSheet.CloseCommand.Execute(null);
            _navigationOptionsView.IsVisible = false;
        }

        private void SetAnnotationState(AnnotationToolState state)
        {
            AnnotationStateToolbar.UndoState = state;
        }

        private void HideNavigationHints()
        {
            // Hides only the tap areas; HideAllNavigationHints hides the page buttons.
            _pagePrevNavigationArea.IsVisible = false;
            _pageNextNavigationArea.IsVisible = false;
            _kdaViewDoubleTapNavigationArea.IsVisible = false;
        }

        /// <summary>
        /// Closes the navigation hint overlay; false when it was not open.
        /// </summary>
        private bool TryToCloseNavigationHintOverlay()
        {
            // Returns false without changing anything when the overlay is already hidden.
            if (!_navigationHintOverlay.IsVisible)
                return false;
            _navigationHintOverlay.IsVisible = false;
            return true;
        }

        /// <summary>
        /// Moves the navigation areas along with the score view.
        /// </summary>
        private void TranslateNavigationArea()
        {
            // Only the vertical offset follows the score view.
            _pagePrevNavigationArea.TranslationY = KdaView.TranslationY;
            _pageNextNavigationArea.TranslationY = KdaView.TranslationY;
            _kdaViewDoubleTapNavigationArea.TranslationY = KdaView.TranslationY;
        }

        private void ShowFirstLayoutHintOverlay()
        {
            _songLayoutHint.IsVisible = true;
        }

        /// <summary>
        /// Keeps the bounds that taps are tested against in step with the laid-out views.
        /// </summary>
        private void UpdateNavigationAreas()
        {
            // The hit-test bounds are copied from the views as laid out now.
            _kdaViewBounds = KdaView.Bounds;
            _pagePrevNavigationAreaBounds = _pagePrevNavigationArea.Bounds;
            _pageNextNavigationAreaBounds = _pageNextNavigationArea.Bounds;
            _pagePrevButtonBounds = _pagePrevButton.Bounds;
            _pageNextButtonBounds = _pageNextButton.Bounds;
            _navBarLayersListViewBounds = _navBarLayersListView.Bounds;
        }

        #region The score, its context and the tools' host

        /// <summary>
        /// An empty publisher score, so Data and GetPageMetaData work before any open.
        /// </summary>
        private ScoreModel _score = new ScoreModel(new List<PageModel>(), null, ScoreSourceType.Publisher);
        private KdaSettings _settings;
        private IScoreDatasource _datasource;
        /// <summary>
        /// The latest open's source; OpenScore replaces it and AbortScoreDownload cancels it.
        /// </summary>
        private CancellationTokenSource _openCancellation;
        private IPresetSymbolCollectionItemViewModel _selectedPresetSymbol;
        private IBookmarkManager _bookmarkManager;
        private HighlightRectHelper _highlightRectHelper;
        private AnnotationLayerManager _annotationLayerManager;
        private AnnotationCacheProxy _annotationCacheProxy;
        private AnnotationsCacheProcessor _annotationsCacheProcessor;
        private AnnotationCache _annotationCache;
        private TextTool _textTool;
        private TextEntry _textViewTextEntry;
        private AugmentedVideoTool _augmentedVideoTool;
        private CheckBox _augmentedVideoToggle;
        private PresetSymbolsView _presetSymbolsView;
        private TouchEffect _touchEffect;
        /// <summary>
        /// The lasso outline points in the order drawn, cleared by Tap and Deselect.
        /// </summary>
        private readonly List<SKPoint> _lassoPoints = new List<SKPoint>();
        private bool _lassoClosed;
        private int _lassoSelectedCount;
        /// <summary>
        /// Set writes only ScaleX, SkewX and TransX; Deselect resets the whole matrix.
        /// </summary>
        private SKMatrix _lassoTransformation = SKMatrix.Identity;

        /// <summary>
        /// The annotation layer of the page, which the page's view model holds.
        /// </summary>
        private AnnotationCanvas AnnotationCanvas => _viewModelCopy.AnnotationCanvas;

        private HighlightRectHelper HighlightRectHelper => _highlightRectHelper;

        private AnnotationLayerManager AnnotationLayerManager => _annotationLayerManager;

        private AnnotationCacheProxy AnnotationCacheProxy => _annotationCacheProxy;

        private AnnotationsCacheProcessor AnnotationsCacheProcessor => _annotationsCacheProcessor;

        private AnnotationCache AnnotationCache => _annotationCache;

        private NavigatorView Navigator => _navigatorView;

        private PresetSymbolsView PresetSymbols => _presetSymbolsView;

        /// <summary>
        /// Annotations may be changed unless the tools are read only.
        /// </summary>
        private bool AnnotationsEnabled => !AnnotationToolManager.Singleton.ReadOnlyMode;

        /// <summary>
        /// InstrumentId and ResourceId are the settings model's id, null before any score opens.
        /// </summary>
        private string InstrumentId => ResourceId;

        private int MovementId => _viewModelCopy.MovementNumber;

        /// <summary>
        /// The score title, null before any score opens.
        /// </summary>
        private string InstrumentName => _settings?.Model?.Title;

        private bool IsAugmentedVideoSettingsOpen { get; set; }

        /// <summary>
        /// The pen in use, as the palette shows it.
        /// </summary>
        private PenType CurrentPenType { get; set; }

        private PenTool AnnotationPen => AnnotationCanvas?.CurrentTool as PenTool;

        /// <summary>
        /// Equal width and height count as portrait.
        /// </summary>
        private global::KdaViewer.Orientation Orientation => Width > Height ? global::KdaViewer.Orientation.Landscape : global::KdaViewer.Orientation.Portrait;

        public string ResourceId => _settings?.Model?.Id;

        public ScoreModel Score => _score;

        /// <summary>
        /// Keyed by PageId, else Id, else the page number as text; ToDictionary throws
        /// ArgumentException when two pages give the same key.
        /// </summary>
        public IDictionary<string, PageModel> Data => _score.Pages.ToDictionary(page => page.PageId ?? page.Id ?? page.PageNumber.ToString());

        /// <summary>
        /// The viewport is the view state's: how the page maps onto the canvas.
        /// </summary>
        public SKMatrix Matrix
        {
            // Identity when there is no view or view state; the setter then drops the value.
            get => KdaView?.ViewState?.KdaRenderMatrix ?? SKMatrix.Identity;
            set
            {
                if (KdaView?.ViewState != null)
                    KdaView.ViewState.KdaRenderMatrix = value;
            }
        }

        /// <summary>
        /// 0 when no canvas exists.
        /// </summary>
        public long CurrentTouchId => AnnotationCanvas?.CurrentTouchId ?? 0;

        public IPresetSymbolCollectionItemViewModel SelectedPresetSymbol => _selectedPresetSymbol;

        /// <summary>
        /// null when no page has that number.
        /// </summary>
        public PageModel GetPageMetaData(int pageNumber) => _score.Pages.FirstOrDefault(page => page.PageNumber == pageNumber);

        /// <summary>
        /// A text may be as wide as the page.
        /// </summary>
        public double GetMaxTextWidth(int pageNumber) => GetPageMetaData(pageNumber)?.Width ?? 0;

        /// <summary>
        /// Pen sizes are given on the canvas: on the page they are that size at the current zoom.
        /// </summary>
        public float GetAnnotationSizeModifierForCurrentLayout()
        {
            var scale = Matrix.ScaleX;
            // Example: zoom 2 gives 0.5, so a pen of 12 draws 6 on the page; a scale of 0 or below
            // gives 1.
            return scale > 0 ? 1 / scale : 1;
        }

        /// <summary>
        /// The paint of the palette's pen: its colour, opacity, size (on the page) and blend mode.
        /// </summary>
        public SKPaint GetCurrentPaint()
        {
            var palette = _viewModelCopy.AnnotationViewModel;
            // An empty colour falls back to the pinkish grey constant.
            var color = palette.SelectedPenColour.ToSKColor();
            if (color == SKColor.Empty)
                color = SKColor.Parse(ColorConstants.PinkishGreyColor);
            // An alpha of 0 counts as unset and gives 255. A pen size of 0 or below falls back to
            // PenSizeDefault.
            var alpha = palette.SelectedAlpha > 0 ? palette.SelectedAlpha : (byte)255;
            var penSize = palette.SelectedPenSize > 0 ? palette.SelectedPenSize : PenSizeDefault;
            return new SKPaint
            {
                Color = color.WithAlpha(alpha),
                StrokeWidth = (float)penSize * GetAnnotationSizeModifierForCurrentLayout(),
                // A palette without a tool yet has no blend mode (Clear): the pen draws over the score.
                BlendMode = palette.SelectedBlendMode == SKBlendMode.Clear ? SKBlendMode.SrcOver : palette.SelectedBlendMode,
                Style = SKPaintStyle.Stroke,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Round,
                IsAntialias = true,
                Typeface = palette.TypeFace,
                TextSize = (float)(palette.SelectedTextSize * GetAnnotationSizeModifierForCurrentLayout())
            };
        }

        /// <summary>
        /// The width of the pen when the palette has none, on the canvas.
        /// </summary>
        private const double PenSizeDefault = 12;

        /// <summary>
        /// Opens the score of the link: a part (of the navigator) or a preview by its token; a score
        /// already chosen for the viewer opens with its settings.
        /// </summary>
        public Task Open(ScoreOpenInfoModel openInfo)
        {
            // Settings already in the container are reused only when their model has the link's
            // id. Otherwise new settings start at page 1, with the resource id also used as the
            // token for previews.
            var settings = Mvx.IoCProvider.TryResolve(out KdaSettings current) && current.Model?.Id == openInfo.ResourceId
                ? current
                : new KdaSettings
                {
                    Model = new KdaStoreItem
                    {
                        Id = openInfo.ResourceId,
                        TokenId = openInfo.LinkType == LinkType.Preview ? openInfo.ResourceId : null
                    },
                    Source = SourceOf(openInfo.LinkType),
                    StartingPage = 1
                };
            return OpenScore(settings);
        }

        /// <summary>
        /// Stops the score being opened; true when one was.
        /// </summary>
        public Task<bool> AbortScoreDownload()
        {
            // True only when a source exists, is not yet cancelled, and the view model is still
            // loading. The cancel runs in every case, with null tolerated. Example: a second call
            // right after the first returns false.
            var opening = _openCancellation != null && !_openCancellation.IsCancellationRequested && _viewModelCopy.IsLoading;
            _openCancellation?.Cancel();
            return Task.FromResult(opening);
        }

        private static ScoreSourceType SourceOf(LinkType linkType)
        {
            // Uploads and playlist uploads both map to User; every other link type except Preview
            // and LocalUploads maps to Publisher.
            switch (linkType)
            {
                case LinkType.Preview: return ScoreSourceType.Preview;
                case LinkType.Uploads:
                case LinkType.UploadInPlaylist: return ScoreSourceType.User;
                case LinkType.LocalUploads: return ScoreSourceType.LocalUpload;
                default: return ScoreSourceType.Publisher;
            }
        }

        /// <summary>
        /// Opens the score of the settings: its pages are read, its bookmarks and layers loaded, the
        /// starting page shown and the stored annotations drawn on it. What the score open before
        /// changed is stored first.
        /// </summary>
        public async Task OpenScore(KdaSettings settings)
        {
            // A previous open still running is cancelled, and stops at its next page.
            _openCancellation?.Cancel();
            // The token source is also kept locally, so the finally block can tell whether a newer
            // open has replaced it.
            var cancellation = _openCancellation = new CancellationTokenSource();
            _viewModelCopy.IsLoading = true;
            try
            {
                // Changes made to the open score are stored before the settings switch.
                if (AnnotationCanvas != null)
                    await AnnotationCanvas.PersistChanges();
                // Deferred actions wait from here until the new score is ready.
                _isPageReady = false;
                _settings = settings;
                // A score whose settings turn annotations off (a preview) is read only.
                AnnotationToolManager.Singleton.ReadOnlyMode = settings.Config != null && !settings.Config.AreAnnotationsEnabled;
                UpdateBookmarkIconVisibility();
                // Registering again makes the page that opened a score most recently the one
                // resolved as context.
                Mvx.IoCProvider.RegisterSingleton<IScoreContext>(this);
                Mvx.IoCProvider.RegisterSingleton<IScorePageData>(this);

                // The previous datasource is released before the next is resolved; the AddRef
                // below is matched by the Release of the next open.
                _datasource?.Release();
                _datasource = Mvx.IoCProvider.Resolve<IScoreDatasource>();
                _datasource.Init(settings.Model.Id);
                _datasource.AddRef();
                await _datasource.Prepare(settings);
                // A source with no pages gives an empty list, and so a score without pages.
                var pages = _datasource.Pages?.ToList() ?? new List<PageModel>();
                var score = new ScoreModel(pages, settings.Model, settings.Source);
                foreach (var page in pages)
                {
                    // Cancellation is checked before each page. The exception is caught below, and
                    // the score field still holds the previous score, because the new one is
                    // assigned only after the loop.
                    cancellation.Token.ThrowIfCancellationRequested();
                    using var stream = await _datasource.GetPage(page);
                    // A page without data stays in the list, with no bytes added.
                    if (stream == null)
                        continue;
                    // The stream is copied into memory so the bytes can be both kept and read
                    // again for the size.
                    using var memory = new System.IO.MemoryStream();
                    await stream.CopyToAsync(memory);
                    var bytes = memory.ToArray();
                    score.AddPageData(page, bytes);
                    // Sizes are read from the page data only when they are missing or not
                    // positive.
                    if (page.Width <= 0 || page.Height <= 0)
                    {
                        using var reader = new global::KdaReader.Skia.KdaReader(new System.IO.MemoryStream(bytes));
                        page.Width = reader.MainModel.Width;
                        page.Height = reader.MainModel.Height;
                    }
                }
                cancellation.Token.ThrowIfCancellationRequested();
                _score = score;
                // Pages flagged as skipped are counted first. Each stored skip bookmark is then
                // applied through the skip handler, which recounts each time.
                SetSkippedPages(pages);

                await _bookmarkManager.Load();
                foreach (var skipped in _bookmarkManager.Bookmarks.Where(bookmark => bookmark.BookMarkType == Controls.Bookmarks.Models.BookMarkType.Skip))
                    BookmarkManager_PageSkipStateChanged(_bookmarkManager, new PageSkipStateChangedArgs(skipped.PageNumber, true));
                var palette = _viewModelCopy.AnnotationViewModel;
                // The layer drawn on is the settings' LayerId, else the first stored active layer,
                // else the bookmark layer; null when none exists.
                var current = settings.LayerId ?? (_bookmarkManager.Layers.FirstOrDefault(layer => layer.IsActive) ?? _bookmarkManager.BookmarkLayer)?.Id;
                // The layer drawn on is shown and marked active, and stored so, as the bookmark tool
                // reads the layers again from the store; the others stay shown or hidden as stored.
                var changed = false;
                foreach (var layer in _bookmarkManager.Layers)
                {
                    // Example: layer A active and shown, B inactive and hidden, current B. A loses
                    // its active state and B gains it, so changed is true; B becomes active and
                    // shown, and A stays shown.
                    changed |= layer.IsActive != (layer.Id == current) || !layer.IsVisible && layer.Id == current;
                    layer.IsActive = layer.Id == current;
                    layer.IsVisible = layer.IsVisible || layer.IsActive;
                }
                // Stored only when something changed.
                if (changed)
                    await _bookmarkManager.Save();
                // The palette's drawing layers are rebuilt in stored order, each index its
                // position, with only the current one marked.
                palette.Layers.Clear();
                foreach (var layer in _bookmarkManager.Layers)
                    palette.Layers.Add(new DrawingLayer(layer.Id, palette.Layers.Count) { IsVisible = layer.IsVisible, IsCurrent = layer.Id == current });
                palette.SetCurrentLayer(current);
                // The history is forgotten, so undo cannot reach back into the score open before.
                AnnotationCanvas.History.Forget();

                var viewState = KdaView.ViewState;
                _annotationLayers.Init(viewState, _bookmarkManager);
                _annotationLayers.ViewModel.AnnotationLayersUpdated += AnnotationLayerViewModel_AnnotationLayersUpdated;
                _annotationLayers.ViewModel.LoadLayers();
                // The list's active layer is the current one, or null when no listed layer
                // matches.
                _annotationLayers.ViewModel.ActiveLayer = _annotationLayers.ViewModel.ListOfAnnotationLayers.FirstOrDefault(layer => layer.LayerId == current);
                _bookmarkControl.BookmarksToolView.Init(_bookmarkManager, viewState);
                _annotationLayerManager.ReloadBookmarks();

                // A starting page of 0 or less opens page 1.
                viewState.PageCurrent = Math.Max(1, settings.StartingPage);
                // The score opens on its page, not under the page list of the score shown before.
                KdaView.IsListViewVisible = false;
                KdaView.PerformLayoutDebounced();
                // Annotations of every page load before the page is marked ready.
                await AnnotationCanvas.LoadPages(pages.Select(page => page.PageNumber));
                _isPageReady = true;
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Only the open whose source is still the latest clears IsLoading. Example: open A
                // replaced by open B leaves the flag to B. A cancelled open keeps the settings,
                // datasource and read-only mode it had already set.
                if (_openCancellation == cancellation)
                    _viewModelCopy.IsLoading = false;
            }
        }

        /// <summary>
        /// The layers and annotations stored for the open score are read again (an import brought
        /// more in) and drawn; the layers already shown stay as they are.
        /// </summary>
        public async Task ReloadAnnotationsAsync()
        {
            // The store is read again. Layers already in the palette keep their shown state; new
            // ones are appended at the next index with their stored visibility.
            await _bookmarkManager.Load();
            var palette = _viewModelCopy.AnnotationViewModel;
            foreach (var layer in _bookmarkManager.Layers.Where(layer => palette.Layers.All(shown => shown.Id != layer.Id)))
                palette.Layers.Add(new DrawingLayer(layer.Id, palette.Layers.Count) { IsVisible = layer.IsVisible });
            _annotationLayerManager.ReloadBookmarks();
            // Every page's annotations are loaded again.
            await AnnotationCanvas.LoadPages(_score.Pages.Select(page => page.PageNumber));
        }

        /// <summary>
        /// The layers' list changed which layers show and which one is active: the annotations of
        /// the hidden ones are not drawn, and the choice is kept with the layers.
        /// </summary>
        private void AnnotationLayerViewModel_AnnotationLayersUpdated(object sender, AnnotationLayersUpdatedEventArgs e)
        {
            var palette = _viewModelCopy.AnnotationViewModel;
            // Active flags are copied to the store only when some listed layer is active, so a
            // list with none active keeps the stored choice.
            var chosen = _annotationLayers.ViewModel.ListOfAnnotationLayers.Any(layer => layer.IsActive);
            foreach (var listed in _annotationLayers.ViewModel.ListOfAnnotationLayers)
            {
                // A listed layer with no drawing layer, or no stored layer, skips that part of the
                // update.
                var drawingLayer = palette.Layers.FirstOrDefault(layer => layer.Id == listed.LayerId);
                if (drawingLayer != null)
                    drawingLayer.IsVisible = listed.IsVisible;
                var stored = _bookmarkManager.Layers.FirstOrDefault(layer => layer.Id == listed.LayerId);
                if (stored != null && stored.IsVisible != listed.IsVisible)
                    stored.IsVisible = listed.IsVisible;
                if (stored != null && chosen)
                    stored.IsActive = listed.IsActive;
                // Each active listed layer becomes the palette's current layer, so with several
                // the last one listed wins.
                if (listed.IsActive)
                    palette.SetCurrentLayer(listed.LayerId);
            }
            // Saved without waiting, then the canvas repaints.
            _ = _bookmarkManager.Save();
            AnnotationCanvas?.Render();
        }

        #endregion

        #region Lasso host

        /// <summary>
        /// True only for a closed lasso that has selected at least one element.
        /// </summary>
        public bool IsInited => _lassoClosed && _lassoSelectedCount > 0;

        public IReadOnlyList<SKPoint> FilledPoints => _lassoPoints;

        public byte Selected
        {
            set
            {
                // A count of 0 still closes the lasso, but IsInited stays false, so the next Tap
                // starts a new lasso; the byte type limits the count to 255.
                _lassoSelectedCount = value;
                _lassoClosed = true;
                // The tool manager's selection flag ends here, and the tooltip shows only when
                // something is selected.
                AnnotationToolManager.Singleton.SelectionInProgress = false;
                IsLassoTooltipVisible = value > 0;
            }
        }

        public int SelectedCount => _lassoSelectedCount;

        /// <summary>
        /// The selection is only moved by one finger, so it never turns.
        /// </summary>
        public float Rotate => 0;

        /// <summary>
        /// A press starts a new lasso, unless one holds a selection (then the press drags it).
        /// </summary>
        public void Tap(SKPoint point)
        {
            if (IsInited)
                return;
            // A new lasso starts open at the press point and marks a selection in progress.
            _lassoPoints.Clear();
            _lassoPoints.Add(point);
            _lassoClosed = false;
            AnnotationToolManager.Singleton.SelectionInProgress = true;
        }

        public void Draw(SKPoint point)
        {
            // Points are added only until the lasso closes.
            if (!_lassoClosed)
                _lassoPoints.Add(point);
        }

        public void Deselect()
        {
            // Resets every piece of lasso state, including the transformation to identity.
            _lassoPoints.Clear();
            _lassoClosed = false;
            _lassoSelectedCount = 0;
            _lassoTransformation = SKMatrix.Identity;
            AnnotationToolManager.Singleton.SelectionInProgress = false;
            IsLassoTooltipVisible = false;
        }

        public View TooltipBase => _suggestionPopup;

        public double TooltipX
        {
            get => _suggestionPopup.TranslationX;
            set => _suggestionPopup.TranslationX = value;
        }

        public double TooltipY
        {
            get => _suggestionPopup.TranslationY;
            set => _suggestionPopup.TranslationY = value;
        }

        public double TooltipWidth => _suggestionPopup.Width;

        public double TooltipHeight => _suggestionPopup.Height;

        public void Set(float scaleX, float skewX, float transX)
        {
            _lassoTransformation.ScaleX = scaleX;
            _lassoTransformation.SkewX = skewX;
            _lassoTransformation.TransX = transX;
        }

        #endregion

        #region Text, pens and layers of the page

        private void TransitionOutTextAndRestoreTextDrawMode()
        {
            // The entry and the bottom tool hide and the palette returns; the entry keeps its
            // text.
            _textViewTextEntry.IsVisible = false;
            _bottomTextToolView.IsVisible = false;
            _paletteView.IsVisible = true;
        }

        private void TransitionFromTextEntryToTextDraw()
        {
            // Leaves the entry shown but no longer editable.
            _textViewTextEntry.IsEditingMode = false;
            _bottomTextToolView.IsVisible = false;
        }

        private void TransitionFromTextDrawToTextEntry()
        {
            _textViewTextEntry.IsVisible = true;
            _textViewTextEntry.IsEditingMode = true;
            _bottomTextToolView.IsVisible = true;
            // Matches the drop in PerformTextDraw, so the bottom tool keeps one size subscription.
            _bottomTextToolView.TextSizeChanged += TextToolView_TextSizeChanged;
        }

        private void RemoveTextEntryWhileKeepingContent()
        {
            // The entry hides and keeps its content.
            _textViewTextEntry.IsVisible = false;
        }

        private void DeleteTextEntry()
        {
            // Both the page entry and the bottom tool's copy are emptied.
            _textViewTextEntry.Text = string.Empty;
            _textViewTextEntry.IsVisible = false;
            _bottomTextToolView.TextEntry.Text = string.Empty;
        }

        private bool TryHandleExistingTextEntryOnTap(out TextEntry textEntry)
        {
            textEntry = _textViewTextEntry;
            // The entry is always handed out; the result is true only when it shows and is not
            // nil.
            return _textViewTextEntry.IsVisible && !_textViewTextEntry.IsNil;
        }

        private void ReAllocateTextEntryAndHandlesIfNecessary(bool updatePosition, bool forceUpdate = false)
        {
            // Either flag repositions the entry and its handles.
            if (updatePosition || forceUpdate)
                RepositionTextEntry();
        }

        /// <summary>
        /// The centre of the page on the canvas.
        /// </summary>
        private SKPoint getCenterOfScorePageOnCanvas()
        {
            var page = KdaView.CurrentPage?.PageModel;
            // Example: a page 600 × 800 with scale 0.5 and translation (10, 20) maps its centre
            // (300, 400) to (160, 220); with no current page the result is (0, 0).
            return page == null ? SKPoint.Empty : Matrix.MapPoint(page.Width / 2f, page.Height / 2f);
        }

        /// <summary>
        /// The part of the page on screen, as its edges on the canvas.
        /// </summary>
        private Thickness CalculateVisibleScorePageOnCanvasBounds()
        {
            var page = KdaView.CurrentPage?.PageModel;
            if (page == null)
                return new Thickness();
            var rect = Matrix.MapRect(SKRect.Create(page.Width, page.Height));
            var size = KdaView.RenderView.CanvasSize;
            // Example: page 1000 × 1400 at scale 1 shifted left 100, on a canvas 800 × 1000, maps
            // to (-100, 0, 900, 1400) and is clipped to 0, 0, 800, 1000. The Thickness holds
            // edges, not widths.
            return new Thickness(Math.Max(0, rect.Left), Math.Max(0, rect.Top), Math.Min(size.Width, rect.Right), Math.Min(size.Height, rect.Bottom));
        }

        /// <summary>
        /// The gesture processor moved or zoomed the score by the matrix (since it last did): the
        /// score follows, never smaller than the view fits its page, and the processor goes on
        /// from there.
        /// </summary>
        private void MatrixProcessor_MatrixChanged(SKMatrix matrix)
        {
            // An identity change, or a view with no state, is ignored.
            if (matrix.IsIdentity || KdaView?.ViewState == null)
                return;
            // The processor is reset, so its next change arrives relative to this one.
            _matrixProcessor.ResetMatrix();
            var moved = Matrix.PostConcat(matrix);
            var page = KdaView.CurrentPage?.PageModel;
            var size = KdaView.RenderView.CanvasSize;
            // Example: canvas 800 × 1000 and page 1000 × 1400 give a fit scale of min(0.8, 0.714)
            // = 0.714. A change bringing ScaleX below about 0.7136 refits the page instead; the
            // 0.999 factor lets the fit scale itself through.
            if (page != null && page.Width > 0 && page.Height > 0 && moved.ScaleX < Math.Min(size.Width / page.Width, size.Height / page.Height) * 0.999f)
            {
                KdaView.FitAllPastPageToScreen(forBorderGap: NavModeActive);
                return;
            }
            Matrix = moved;
            AnnotationCanvas?.Render();
        }

        private void PageLayoutTapped(object sender, EventArgs e)
        {
            // The sender is cast to View, and the menu toggles beside it.
            _viewModelCopy.AnnotationViewModel.TogglePageLayoutMenuVisibility((View)sender);
        }

        /// <summary>
        /// The lasso's selection is deleted (one step of the history) and its page stored.
        /// </summary>
        private void LassoDeleteTapped(object sender, EventArgs e)
        {
            (AnnotationCanvas.CurrentTool as LassoTool)?.LassoDelete_Tapped(sender, e);
            // Stored and repainted even when the current tool is not the lasso.
            _ = AnnotationCanvas.PersistChanges();
            AnnotationCanvas.Render();
        }

        private void TranslateCanvas3D(float x, float y)
        {
            // Example: translation (10, 20) moved by (5, -5) becomes (15, 15).
            var matrix = Matrix;
            matrix.TransX += x;
            matrix.TransY += y;
            Matrix = matrix;
            AnnotationCanvas?.Render();
        }

        private void ReleaseTranslateCanvas()
        {
            KdaView.PerformLayoutDebounced();
        }

        private void RestoreStateAndSwitchToFillMode()
        {
            // Fill is switched off before the relayout.
            AnnotationsFill = false;
            ReleaseTranslateCanvas();
        }

        private void UpdateCurrentPenType()
        {
            var palette = _viewModelCopy.AnnotationViewModel;
            // Pen takes precedence over highlighter, and highlighter over eraser; nothing selected
            // gives None.
            CurrentPenType = palette.PenIconSelected ? PenType.Pen
                : palette.HighlighterIconSelected ? PenType.Highlighter
                : palette.EraserIconSelected ? PenType.Eraser
                : PenType.None;
            // The shared eraser flag follows, and Redo reads it.
            Settings.Instance.IsEraser = CurrentPenType == PenType.Eraser;
        }

        private void ColourPickerPublishSelection(Color colour)
        {
            _viewModelCopy.AnnotationViewModel.SelectedPenColour = colour;
        }

        private void HandleDynamicSymbolTapped(SKPoint point)
        {
            if (DynamicSymbols.IsVisible)
                CloseDynamicSymbols(this, EventArgs.Empty);
        }

        private void HandleDynamicSymbolCloserTapped(object sender, EventArgs e)
        {
            CloseDynamicSymbols(sender, e);
        }

        private SKCanvasView GetCurrentlyVisibleAnnotation() => KdaView.CurrentPage?.CurrentAnnotation;

        private async Task CacheOrReRenderAnnotationLayersAsync()
        {
            // With no canvas nothing happens; otherwise changes are stored first and then
            // repainted.
            if (AnnotationCanvas == null)
                return;
            await AnnotationCanvas.PersistChanges();
            AnnotationCanvas.Render();
        }

        /// <summary>
        /// The layer and its annotations go; the pages it was on are stored without them.
        /// </summary>
        private async Task DeleteAnnotationLayerAsync(LayerDto layer)
        {
            // A null layer is ignored.
            if (layer == null)
                return;
            var palette = _viewModelCopy.AnnotationViewModel;
            var drawingLayer = palette.Layers.FirstOrDefault(item => item.Id == layer.Id);
            if (drawingLayer != null)
            {
                // The elements are copied to a list first, so the loop runs over a snapshot while
                // the manager removes them.
                foreach (var element in drawingLayer.DrawElements.ToList())
                    AnnotationCanvas.AnnotationManager.Remove(element);
                palette.Layers.Remove(drawingLayer);
            }
            // The store drops the layer and flushes it before the pages are stored again.
            _bookmarkManager.DeleteLayer(layer.Id);
            await _bookmarkManager.Flush();
            await CacheOrReRenderAnnotationLayersAsync();
        }

        private void StartOfflineStorageProcess()
        {
            // Not awaited; without a datasource nothing happens.
            _ = _datasource?.EnableOffline(InstrumentId);
        }

        private void AudiverisOnBackgroundStyleChanged(object sender, EventArgs e)
        {
            // The view state takes the shared background style, and the surface repaints whenever
            // a view exists.
            if (KdaView?.ViewState != null)
                KdaView.ViewState.ComfortReading = Audiveris.GetInstance().BackgroundStyle;
            KdaView?.RenderView.InvalidateSurface();
        }

        private void LogThumbUp()
        {
            Analytics.Track("ScorePage_ThumbUp");
        }

        #endregion

        /// <summary>
        /// Builds the page the markup would hold: the score view at the bottom of one grid cell,
        /// with the navigation areas at its left and right edges, the hints, the toolbars and the
        /// overlays above it.
        /// </summary>
        private void InitializeComponent()
        {
            _rootLayout = new Grid();
            _checkmark = new Label { Text = "\u2713", FontSize = 48, IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            _pagePrevNavigationArea = new BoxView { Color = Color.Transparent, WidthRequest = 80, HorizontalOptions = LayoutOptions.Start };
            _pageNextNavigationArea = new BoxView { Color = Color.Transparent, WidthRequest = 80, HorizontalOptions = LayoutOptions.End };
            _kdaViewDoubleTapNavigationArea = new BoxView { Color = Color.Transparent, IsVisible = false, InputTransparent = true };
            _paletteBackground = new BoxView { IsVisible = false };
            _songLayoutHint = new Label { IsVisible = false };
            _fullPageHintLabel = new Label { IsVisible = false };
            _prevButtonFrame = new Frame { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            _nextButtonFrame = new Frame { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            _buttonFrame = new Frame { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End };
            _completeCancelFrameTemporarily = new StackLayout { IsVisible = false };
            _stackLayoutCompleteCancel = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
            // Each in its own corner beside the score: the Layers button at the top bar's right end (beside the navbar), the bookmark
            // icon at the bottom right, where the bookmark control's own icon is.
            _navBarLayersBtn = new Button { Text = "Layers", WidthRequest = 80, HeightRequest = 40, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
            _bookmarkIconButton = new Button { Text = "Bookmarks", IsVisible = false, WidthRequest = 80, HeightRequest = 40, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.End };
            _bookmarkIconButton.Clicked += BookmarkIconButton_Clicked;
            _bottomToolbar = new ContentView { VerticalOptions = LayoutOptions.End };
            _bottomExportToolbar = new ContentView { IsVisible = false };
            _suitableForScoreOptionsToolbarTracker = new VisibilityTracker { IsVisible = false };
            _bottomToolbarVisibilityTracker = new VisibilityTracker { VerticalOptions = LayoutOptions.End };
            _customOverlayToggleView = new CustomOverlayToggleView { IsVisible = false };
            _navigationOptionsView = new NavigationOptionsView { IsVisible = false, IsNavigationModeActive = false };
            _navBottomSheet = new NavBottomSheet { IsVisible = false, VerticalOptions = LayoutOptions.End };
            _setupAnnotationsToolbarOverlay = new ContentView { IsVisible = false };
            _dsOverlay = new ContentView { IsVisible = false };
            _annotationsActionsButtonsOverlay = new ContentView { IsVisible = false };
            _pageViewButtonsOverlay = new ContentView { IsVisible = false, VerticalOptions = LayoutOptions.End };
            _suggestionPopup = new ContentView { IsVisible = false };
            _textViewLasso = new Entry { IsVisible = false };
            _paletteView = new PaletteView { VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 40, 0, 0) };
            _pageIndicator = new PageIndicator { VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.Center };
            _pagePrevButton = new PageNavigationButton { IsVisible = false, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Content = new Label { Text = "<" } };
            _pageNextButton = new PageNavigationButton { IsVisible = false, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Content = new Label { Text = ">" } };
            // The top bar, 40 high: the Back bar at its left end, the navbar beside it, the Layers button at its right end. Below it the
            // palette, or the navbar's sub bar, which takes the palette's place; the panels and menus opened from the bars lie below both.
            _backButtonNavBar = new BackButtonNavBar { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, WidthRequest = 80, HeightRequest = 40 };
            _navigationHintOverlay = new NavigationHintOverlay { InputTransparent = true };
            _bookmarkControl = new BookmarkControl { IsVisible = false, VerticalOptions = LayoutOptions.End };
            _bookmarkControl.BookmarksToolView.ViewLayerstapped += BookmarkControl_ViewLayersTapped;
            _bookmarkControl.PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(IsVisible)) UpdateBookmarkIconVisibility(); };
            _navBarLayersBtn.Clicked += BookmarkControl_ViewLayersTapped;
            _annotationLayers = new AnnotationLayers { IsVisible = false, Margin = new Thickness(0, 80, 0, 0) };
            _annotationLayers.AnnotationLayersUpdated += AnnotationLayers_AnnotationLayersUpdated;
            _annotationLayers.OnCloseTapped += AnnotationLayers_OnCloseTapped;
            _annotationLayers.OnModifyLayerTapped += AnnotationLayers_OnModifyLayerTapped;
            _annotationLayers.OnAddLayerTapped += AnnotationLayers_OnAddLayerTapped;
            // The layers list that the palette's Layers shows is the panel's, shown with it and closed with it.
            _navBarLayersListView = _annotationLayers.LayersListView;
            _addAnnotationLayer = new AddAnnotationLayer { IsVisible = false, Margin = new Thickness(0, 80, 0, 0) };
            _addAnnotationLayer.OnClose += AddAnnotationLayer_OnClose;
            _addAnnotationLayer.OnLayerModified += AddAnnotationLayer_OnLayerModified;

            _matrixProcessor = new TouchManipulationProcessor();
            _matrixProcessor.Tapped += _matrixProcessor_Tapped;
            _matrixProcessor.DoubleTapped += _matrixProcessor_DoubleTapped;
            _matrixProcessor.Panned += _matrixProcessor_Panned;
            _matrixProcessor.TwoFingerManipulationStarted += _matrixProcessor_TwoFingerManipulationStarted;
            _matrixProcessor.FingersReleased += FingersReleased;
            _matrixProcessor.MatrixChanged += MatrixProcessor_MatrixChanged;

            _bottomTextToolView = new TextToolView { IsVisible = false, VerticalOptions = LayoutOptions.End };
            _bottomTextToolView.TextSizeChanged += TextToolView_TextSizeChanged;
            _bottomTextToolView.TextColorChanged += TextToolView_TextColorChanged;
            _bottomTextToolView.TextEntryFinished += TextToolView_TextEntryFinished;

            NavBarViewModel = new NavBarViewModel();
            NavbarView = new NavbarView { VerticalOptions = LayoutOptions.Start, HeightRequest = 40, Margin = new Thickness(80, 0, 80, 0) };
            NavbarView.SaveOfflineButton.Clicked += StoreOffline_Tapped;
            NavbarView.NavbarButtonTappedEvent += CloseDynamicSymbols;
            NavbarView.NavigationModeTappedEvent += Navigation_Mode_Tapped;
            NavbarView.AnnotationModeTappedEvent += AnnotationModeTapped;
            NavbarView.AnnotationModeTappedEvent += NavbarViewOnAnnotationModeTapped;
            NavbarView.PagesTappedEvent += (sender, e) => KdaView.IsListViewVisible = !KdaView.IsListViewVisible;
            NavigatorTapGesture = new TapGestureRecognizer();
            // Navigator_Tapped reads the navbar's visibility from _navbarWithSubNavBar, split here from NavbarView: it follows NavbarView as the button is clicked.
            NavigatorTapGesture.Tapped += (sender, e) => _navbarWithSubNavBar.IsVisible = NavbarView.IsVisible;
            NavigatorTapGesture.Tapped += Navigator_Tapped;
            NavbarView.GetNavButton().TapGestureRecognizers.Add(NavigatorTapGesture);
            _navbarWithSubNavBar = new NavbarWithSubNavBar(NavBarViewModel) { IsVisible = false, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 40, 0, 0) };
            DynamicSymbols = _navbarWithSubNavBar.DynamicSymbols;
            DynamicSymbols.BindingContext = _viewModelCopy.AnnotationViewModel.DynamicSymbolsViewModel;
            CloserTapGesture = new TapGestureRecognizer();
            CloserTapGesture.Tapped += CloseDynamicSymbols;
            OpenTapGesture = new TapGestureRecognizer();
            OpenTapGesture.Tapped += OpenDynamicSymbols;

            AnnotationStateToolbar = new AnnotationStateToolbar { IsVisible = false, VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.Start };
            AnnotationStateToolbar.UndoButton.Clicked += UndoTapped;
            AnnotationStateToolbar.RedoButton.Clicked += RedoTapped;
            foreach (var colour in new[] { Color.Black, Color.Red, Color.Blue, Color.Green })
            {
                var colourPicker = new ColourPicker { BackgroundColor = colour };
                colourPicker.ColourChosen += ColourPickerSelection;
                AnnotationStateToolbar.AddColourPicker(colourPicker);
            }

            _titleBar = new TitleBar { VerticalOptions = LayoutOptions.Start };
            _navigatorView = new NavigatorView { IsVisible = false, HorizontalOptions = LayoutOptions.End };
            _instrumentReactionView = new InstrumentReactionView { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.End };
            _autoPlayBanner = new AutoPlayBanner { VerticalOptions = LayoutOptions.End };

            var backButton = new Button { Text = "Back" };
            backButton.Clicked += BackButtonNavBar_Tapped;
            _backButtonNavBar.Content = backButton;

            var paletteButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The palette's tools, as the palette's view model selects them.
            var palette = _viewModelCopy.AnnotationViewModel;
            foreach (var (text, command) in new (string, System.Windows.Input.ICommand)[] { ("Pen", palette.PenIconTapped), ("Highlighter", palette.HighlighterIconTapped),
                         ("Eraser", palette.EraserIconTapped), ("Lasso", palette.LassoIconTapped), ("Move", palette.MoveIconTapped), ("Text", palette.TextIconTapped),
                         ("Preset symbols", palette.PresetSymbolIconTapped), ("Dynamic symbols", palette.DynamicSymbolIconTapped) })
                paletteButtons.Children.Add(new Button { Text = text, Command = command });
            foreach (var (text, handler) in new (string, EventHandler)[] { ("Undo", UndoTapped), ("Redo", RedoTapped), ("Layers", (EventHandler)BookmarkControl_ViewLayersTapped + LayersTapped),
                         ("Colour", ColourPickerTapped), ("Pen size", PenSizePickerTapped), ("Import annotations", ImportAnnotationsTapped), ("Delete selection", LassoDeleteTapped), ("Page layout", PageLayoutTapped), ("Close", HidePalletTapped) })
            {
                var button = new Button { Text = text };
                button.Clicked += handler;
                paletteButtons.Children.Add(button);
            }
            _paletteView.Content = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = paletteButtons, IsVisible = false };
            // The page layout menu: one entry a layout, shown while the palette's view model says.
            var pageLayoutMenu = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 80, 0, 0) };
            pageLayoutMenu.SetBinding(IsVisibleProperty, new Binding(nameof(AnnotationXamarinViewModel.PageLayoutMenuIsVisible)) { Source = palette });
            foreach (var item in palette.PageLayoutMenuItems)
                pageLayoutMenu.Children.Add(new Button { Text = item.LayoutName, Command = item.LayoutCommand });
            _rootLayout.Children.Add(pageLayoutMenu);
            _prevButtonFrame.Content = _pagePrevButton;
            _nextButtonFrame.Content = _pageNextButton;
            _buttonFrame.Content = _pageViewButtonsOverlay;

            foreach (var view in new View[] { _pagePrevNavigationArea, _pageNextNavigationArea, _kdaViewDoubleTapNavigationArea, _paletteBackground,
                         _songLayoutHint, _fullPageHintLabel, _prevButtonFrame, _nextButtonFrame, _buttonFrame, _completeCancelFrameTemporarily,
                         _stackLayoutCompleteCancel, _bookmarkIconButton, _bottomToolbar, _bottomExportToolbar,
                         _suitableForScoreOptionsToolbarTracker, _setupAnnotationsToolbarOverlay, _dsOverlay, _annotationsActionsButtonsOverlay,
                         _suggestionPopup, _textViewLasso, _paletteView, _pageIndicator, _backButtonNavBar, _navigationHintOverlay, _bookmarkControl, _annotationLayers, _addAnnotationLayer,
                         _titleBar, _navigatorView, _instrumentReactionView, _autoPlayBanner, _bottomTextToolView, AnnotationStateToolbar, _checkmark,
                         _bottomToolbarVisibilityTracker, _customOverlayToggleView, _navigationOptionsView, _navBottomSheet,
                         NavbarView, _navBarLayersBtn, _navbarWithSubNavBar })
                _rootLayout.Children.Add(view);

            BindingContext = _viewModelCopy;
            _touchEffect = new TouchEffect();
            _highlightRectHelper = new HighlightRectHelper(() => KdaView);
            _bookmarkManager = Mvx.IoCProvider.Resolve<IBookmarkManager>();
            _bookmarkManager.PageSkipStateChanged += BookmarkManager_PageSkipStateChanged;
            _addAnnotationLayer.Init(_bookmarkManager);
            _annotationLayerManager = new AnnotationLayerManager(_bookmarkManager, () => KdaView);
            _annotationCacheProxy = new AnnotationCacheProxy(() => AnnotationCanvas);
            _annotationsCacheProcessor = new AnnotationsCacheProcessor(() => AnnotationCanvas);
            _annotationCache = new AnnotationCache(() => AnnotationCanvas);
            _textViewTextEntry = new TextEntry { IsVisible = false, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };
            _textTool = new TextTool(_textViewTextEntry, () => AnnotationCanvas);
            // Return ends the text: it becomes a text element on the page, and is stored.
            _textViewTextEntry.Completed += (sender, e) =>
            {
                FinishedTextEntry();
                _ = AnnotationCanvas.PersistChanges();
            };
            _augmentedVideoTool = new AugmentedVideoTool();
            _augmentedVideoToggle = new CheckBox { IsVisible = false };
            // The preset symbol panel shows and hides as its view model says (the palette's Preset symbols button, tapped again),
            // in its own strip at the view's right edge, beside the score.
            _presetSymbolsView = new PresetSymbolsView { IsVisible = false, WidthRequest = 320, HorizontalOptions = LayoutOptions.End, Margin = new Thickness(0, 80, 0, 0), BindingContext = palette.PresetSymbolsViewModel };
            palette.PresetSymbolsViewModel.IsVisibleChanged += (sender, isVisible) => _presetSymbolsView.IsVisible = isVisible;
            foreach (var view in new View[] { _textViewTextEntry, _augmentedVideoToggle, _presetSymbolsView })
                _rootLayout.Children.Add(view);
            _shapeSuggestionButton = new Button { IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            _shapeSuggestionButton.Clicked += ShapeSuggestion_Clicked;
            _viewModelCopy.AnnotationViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(AnnotationXamarinViewModel.SmartString))
                {
                    _shapeSuggestionButton.Text = _viewModelCopy.AnnotationViewModel.SmartString;
                    _shapeSuggestionButton.IsVisible = _viewModelCopy.AnnotationViewModel.SmartString != null;
                }
            };
            _rootLayout.Children.Add(_shapeSuggestionButton);

            // The renderers and the tools find the page as the open score's context.
            Mvx.IoCProvider.RegisterSingleton<IScoreContext>(this);
            Mvx.IoCProvider.RegisterSingleton<IScorePageData>(this);
            _viewModelCopy.AnnotationCanvas = new AnnotationCanvas(this, this, this, () => KdaView, palette, () => _annotationLayers.ViewModel);
            _touchEffect.TouchAction += (sender, args) => AnnotationCanvas.OnTouchTracked(sender, args);
            _touchEffect.TouchAction += (sender, args) => _matrixProcessor.OnTouchAction(sender, args);
            palette.PenSelectionChanged += ViewModel_PenSelectionChanged;
            palette.LayoutModeChanged += ViewModel_LayoutModeChanged;
            palette.PresetSymbolsViewModel.SelectedPresetSymbolChanged += (sender, presetSymbol) => _selectedPresetSymbol = presetSymbol;
            palette.PresetSymbolsViewModel.SelectedPresetSymbolChanged += PresetSymbolChangedHandler;
            // The palette's Dynamic symbols button, tapped again, opens and closes the dynamic symbol menu.
            palette.OpenDynamicSymbolView += OpenDynamicSymbols;
            palette.CloseDynamicSymbolView += CloseDynamicSymbols;
            _viewModelCopy.OneTimeAutoPlayRequested += (sender, e) => MoveToNextPage();
            Audiveris.GetInstance().BackgroundStyleChanged += (sender, e) => KdaView?.OnBackgroundStyleChanged();

            KdaView = new KdaView();
            Content = _rootLayout;
        }
    }
}
