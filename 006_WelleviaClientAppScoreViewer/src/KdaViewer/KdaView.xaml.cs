using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Point = Xamarin.Forms.Point;
using ScrollToPosition = Xamarin.Forms.ScrollToPosition;

namespace KdaViewer
{
    /// <summary>
    /// The XAML is compiled at build time, so markup errors show up when building rather than when
    /// the view loads.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class KdaView : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaView()
        {
        }

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<KdaPageSelectedEventArgs> PageSelected;
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<ModeChangedEventArgs> NavigationModeChanged;
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        /// <summary>
        /// Only this class can set ViewModel. Other code can read it but not replace it.
        /// </summary>
        public KdaViewViewModel ViewModel { get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set; }

        public bool IsListViewVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public bool IsNavigationMode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// pagesToTurn is how many pages to go back. Repeats are not respected unless the caller
        /// passes true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreviousPage(int pagesToTurn, bool respectRepeat = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreviousStartRepeat(int page)
        {
        }

        /// <summary>
        /// By default this scrolls without animation and aligns the page to the start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScrollToPage(int pageNumber, bool animate = false, ScrollToPosition position = ScrollToPosition.Start)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GotoFullView(int pageNumber)
        {
        }

        /// <summary>
        /// Pairs with DisableScoreDownloadProgress. Callers switch progress reporting on and off
        /// through these two methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableScoreDownloadProgress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableScoreDownloadProgress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cleanup(bool disposeViews)
        {
        }

        /// <summary>
        /// Runs whenever the view receives a new size. UpdateScoreBounds takes the same width and
        /// height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSizeAllocated(double width, double height)
        {
        }

        /// <summary>
        /// Static because BindableProperty change callbacks receive the view as the sender rather
        /// than running on an instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsNavigationModePropertyChanged(BindableObject sender, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Receives the application idle change message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAppIdle(AppIdleChangedMessage message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadReporting_DownloadFinished(object sender, DownloadReportModel e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadReporting_DownloadInfoUpdated(object sender, DownloadReportModel e)
        {
        }

        /// <summary>
        /// Takes the view model as a parameter instead of reading the ViewModel property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLastProgressInfo(DownloadReportModel e, KdaViewViewModel viewModel)
        {
        }

        /// <summary>
        /// switchOn selects whether navigation mode is turned on or off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetNavigationMode(bool switchOn)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ViewState_NavigationModeChanged(object sender, NavigationModeChangeEventArgs e)
        {
        }

        /// <summary>
        /// Receives scroll events from the list view, including the page number and content height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleListViewScrolled(object sender, KdaListViewScrolledEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleListViewPageSelected(object sender, KdaPageSelectedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateScoreBounds(double width, double height)
        {
        }
    }
}
