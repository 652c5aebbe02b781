/*
 * Builds a filter selection screen on the shared MainWindow. Clickable command views are placed in
 * placeholder boxes from the layout, and each one runs a view model command: ensembles,
 * instruments, save filters, view saved filters and clear. The view model's state reaches the view
 * only through write-only properties driven by bindings, which enable the reset button and the
 * window's Done button. While the screen is showing, the window toolbar is hidden. A Done click
 * goes to the view model's done command.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    [Register(nameof(FilterSelectionView))]
    public partial class FilterSelectionView : BaseViewController, INotifyPropertyChanged
    {
        /// <summary>
        /// Shows the toolbar Done button; its click arrives in DoneHandler.
        /// </summary>
        protected override bool IsToolbarBtnDoneVisible => true;

        /// <summary>
        /// Raised only in TabView_DidSelect, once for each swapped outlet name, so listeners can
        /// read the outlets again.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public FilterSelectionViewModel TypedViewModel => ViewModel as FilterSelectionViewModel;

        public FilterSelectionView() : base(nameof(FilterSelectionView))
        {
        }

        /// <summary>
        /// Write-only target bound to the view model's CurrentState. Every state leaves the four
        /// command views enabled; only Resettable turns on the reset button.
        /// </summary>
        public FilterState CurrentState
        {
            // Selector and Save both disable reset, and Update enables it. A value outside these
            // three cases changes nothing.
            set
            {
                switch (value)
                {
                    // Selector and Save give the same result: reset is disabled and the four
                    // command views are enabled.
                    case FilterState.Selector:
                        btnReset.Enabled = false;
                        viewCommandGroup.Enabled = true;
                        viewCommandInstrument.Enabled = true;
                        viewCommandSaveFilters.Enabled = true;
                        viewCommandViewSavedFilters.Enabled = true;
                        break;
                    case FilterState.Save:
                        btnReset.Enabled = false;
                        viewCommandGroup.Enabled = true;
                        viewCommandInstrument.Enabled = true;
                        viewCommandSaveFilters.Enabled = true;
                        viewCommandViewSavedFilters.Enabled = true;
                        break;
                    // Update is the only case here that turns the reset button on.
                    case FilterState.Update:
                        btnReset.Enabled = true;
                        viewCommandGroup.Enabled = true;
                        viewCommandInstrument.Enabled = true;
                        viewCommandSaveFilters.Enabled = true;
                        viewCommandViewSavedFilters.Enabled = true;
                        break;
                }
            }
        }

        public bool IsBtnDoneVisible
        {
            // Does nothing when View.Window is null or is not a MainWindow, because a null never
            // matches the type pattern.
            set { if (View.Window is MainWindow mainWindow) mainWindow.BtnDone.Hidden = !value; }
        }

        /// <summary>
        /// Write-only target bound to the view model's CanApplyFilter: Done applies only a chosen filter.
        /// </summary>
        public bool IsBtnDoneEnabled
        {
            // Uses the same MainWindow check as IsBtnDoneVisible, so a value set before the view
            // is in that window is dropped. ConfigToolbar sets it again later.
            set { if (View.Window is MainWindow mainWindow) mainWindow.BtnDone.Enabled = value; }
        }

        /// <summary>
        /// The shared toolbar is hidden while this view is on screen and shown again in
        /// ViewWillDisappear, so the two overrides must stay paired.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // The null-conditional covers a view with no window yet, or a window with no toolbar.
            // In either case the toolbar is left alone.
            if (View.Window?.Toolbar != null) View.Window.Toolbar.Visible = false;
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            // Undoes the hide in ViewWillAppear. The base call runs first here, while
            // ViewWillAppear hides the toolbar only after its own base call.
            if (View.Window?.Toolbar != null) View.Window.Toolbar.Visible = true;
        }

        /// <summary>
        /// The command views need TypedViewModel, so this must run after the view model is set.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            viewCommandGroup = CreateCommandView(boxGroup, TypedViewModel.SelectEnsembleFilter, AppResource.FilterSelector_Ensembles.ToUpperInvariant(), NSTextAlignment.Justified, Colors.GrayBlue);

            // Ensembles and instruments get upper-cased, justified titles, each on its own
            // background colour.
            viewCommandInstrument = CreateCommandView(boxInstrument, TypedViewModel.SelectInstrumentFilter, AppResource.FilterSelector_Instruments.ToUpperInvariant(), NSTextAlignment.Justified, Colors.Heather);

            // The save filters view fills the boxGroupCount placeholder. It has centred, unchanged
            // text on the gray background.
            viewCommandSaveFilters = CreateCommandView(boxGroupCount, TypedViewModel.SaveFilterCommand, AppResource.FilterSelector_SaveFilters, NSTextAlignment.Center, Colors.GrayBackground);

            // This view is added to boxInstrumentCount first. The clear view added next to the
            // same box is the later subview, so it is drawn above this one.
            viewCommandViewSavedFilters = CreateCommandView(boxInstrumentCount, TypedViewModel.ViewSavedFiltersCommand, AppResource.FilterSelector_ViewFilters, NSTextAlignment.Center, Colors.GrayBackground);

            // The clear command reuses boxInstrumentCount, the same box as the view saved filters
            // command.
            viewCommandClear = CreateCommandView(boxInstrumentCount, TypedViewModel.ClearFiltersCommand, AppResource.FilterSelector_Clear, NSTextAlignment.Center, Colors.GrayBackground);

            // The ensemble and instrument labels use the same upper-cased text as their command
            // views, drawn in dark blue.
            SetupFilterButtonText(lblGroup, AppResource.FilterSelector_Ensembles.ToUpperInvariant());
            SetupFilterButtonText(lblInstrument, AppResource.FilterSelector_Instruments.ToUpperInvariant());

            // The three link labels use green text, and their resource strings are not
            // upper-cased.
            SetupFilterLinkText(lblSaveFilters, AppResource.FilterSelector_SaveFilters);
            SetupFilterLinkText(lblViewSavedFilters, AppResource.FilterSelector_ViewFilters);
            SetupFilterLinkText(lblClear, AppResource.FilterSelector_Clear);

            // Also shows the toolbar context view through IsBtnDoneVisible.
            IsBtnDoneVisible = true;

            // Remove Tabs
            while (tabView.Count > 0)
            {
                // Takes the first remaining item each time round, so the loop empties the tab view
                // from the front.
                var item = tabView.Items.FirstOrDefault();

                if (item != null)
                {
                    // Removing the item lowers tabView.Count, which is how the while condition
                    // eventually fails.
                    tabView.Remove(item);
                }
            }
        }

        protected override void InitializeBindings()
        {
            // Bindings run from the view model to this view only. The targets are write-only
            // properties.
            var b = this.CreateBindingSet<FilterSelectionView, FilterSelectionViewModel>();

            // Each new CurrentState runs the switch in the CurrentState setter and re-enables the
            // command views.
            b.Bind(this)
                .For(nameof(CurrentState))
                .To(v => v.CurrentState);

            // Done is enabled once a filter is chosen.
            b.Bind(this)
                .For(nameof(IsBtnDoneEnabled))
                .To(v => v.CanApplyFilter);

            // Nothing is bound until Apply runs. Apply also pushes the current values into the
            // setters above.
            b.Apply();
        }

        /// <summary>
        /// After the base setup, the Done button is enabled only while the view model can apply a
        /// filter.
        /// </summary>
        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            // The base setup runs first, so the Done state set below is the one that stays.
            base.ConfigToolbar(mainWindow);

            // IsBtnDoneEnabled drops values pushed while the view has no MainWindow. This line
            // sets the button directly from the current CanApplyFilter once the window is known.
            mainWindow.BtnDone.Enabled = TypedViewModel.CanApplyFilter;
        }

        /// <summary>
        /// Exceptions from the done command are logged and swallowed so a failing command does not
        /// escape the toolbar event handler.
        /// </summary>
        protected override void DoneHandler(object sender, EventArgs e)
        {
            try
            {
                // The command is run without a parameter, and nothing here checks CanExecute
                // first.
                TypedViewModel.DoneCommand.Execute();
            }
            catch (Exception exception)
            {
                // The failure is logged as a warning only. The view stays as it was, with no
                // change of state or message shown.
                MvxLog.Instance.Warn("Done handler failed", exception);
            }
        }


        /// <summary>
        /// A click area filling <paramref name="placeholder"/>, in <paramref name="backgroundColor"/>,
        /// showing <paramref name="text"/> in the given alignment; a click runs <paramref name="command"/>.
        /// </summary>
        private static ViewWithCommand CreateCommandView(NSView placeholder, ICommand command, string text, NSTextAlignment alignment, NSColor backgroundColor)
        {
            // Placeholder bounds are in the placeholder's own coordinates, so the view covers the
            // whole box. WantsLayer is set in the initializer so that Layer exists before the next
            // line sets its colour.
            var commandView = new ViewWithCommand(placeholder.Bounds) { Command = command, WantsLayer = true };
            // A null colour gives a null CGColor, which leaves the layer without a background
            // colour.
            commandView.Layer.BackgroundColor = backgroundColor?.CGColor;
            // The label takes the command view's full bounds. It is not editable, has no border
            // and draws no background, so the layer colour shows through.
            commandView.AddSubview(new NSTextField(commandView.Bounds)
            {
                StringValue = text ?? string.Empty,
                Alignment = alignment,
                Editable = false,
                Bordered = false,
                DrawsBackground = false
            });
            // The command view is added as the placeholder's newest subview and drawn above the
            // ones before it. The caller stores the returned view in an outlet property.
            placeholder.AddSubview(commandView);
            return commandView;
        }

        /// <summary>
        /// A null translation shows as an empty label instead of null text.
        /// </summary>
        private void SetupFilterButtonText(NSTextField lbl, string translation = null)
        {
            lbl.StringValue = translation ?? string.Empty;
            // Dark blue marks the filter button labels, and SetupFilterLinkText uses green for
            // link labels.
            lbl.TextColor = Colors.DarkBlue;
        }
        /// <summary>
        /// Does the same as SetupFilterButtonText, including the null fallback, but uses the green
        /// link colour.
        /// </summary>
        private void SetupFilterLinkText(NSTextField lbl, string translation = null)
        {
            lbl.StringValue = translation ?? string.Empty;
            lbl.TextColor = Colors.GreenEvsanor;
        }

        /// <summary>
        /// The chained tuple assignment gives both the group and instrument outlets the set picked
        /// by whether the chosen tab is at index 0. Listeners are then told that all eight names
        /// changed.
        /// </summary>
        private void TabView_DidSelect(object sender, NSTabViewItemEventArgs e)
        {
            (lblGroup, lblGroupCount, boxGroup, boxGroupCount) =
                (lblInstrument, lblInstrumentCount, boxInstrument, boxInstrumentCount) =
                (tabView.IndexOf(e.Item) == 0 ? (lblGroup, lblGroupCount, boxGroup, boxGroupCount) : (lblInstrument, lblInstrumentCount, boxInstrument, boxInstrumentCount));

            // Each raise checks PropertyChanged again, so a handler that unsubscribes partway
            // through stops the remaining raises. With no subscribers none of the eight is raised.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(lblGroup)));
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(lblGroupCount)));
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(boxGroup)));
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(boxGroupCount)));

            // Example: with tab 1 chosen, lblGroup and lblInstrument both refer to the instrument
            // label, and these four raises report that.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(lblInstrument)));
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(lblInstrumentCount)));
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(boxInstrument)));
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(boxInstrumentCount)));
        }

        /// <summary>
        /// The layout connects these outlets. TabView_DidSelect can reassign the group and
        /// instrument ones so that both sets refer to the same objects.
        /// </summary>
        [Outlet]
        private NSBox boxGroup { get; set; }

        [Outlet]
        private NSButton btnReset { get; set; }

        [Outlet]
        private NSBox boxGroupCount { get; set; }

        [Outlet]
        private NSBox boxInstrument { get; set; }

        [Outlet]
        private NSBox boxInstrumentCount { get; set; }

        [Outlet]
        private NSTextField lblClear { get; set; }

        [Outlet]
        private NSTextField lblGroup { get; set; }

        [Outlet]
        private NSTextField lblGroupCount { get; set; }

        [Outlet]
        private NSTextField lblInstrument { get; set; }

        [Outlet]
        private NSTextField lblInstrumentCount { get; set; }

        [Outlet]
        private NSTextField lblSaveFilters { get; set; }

        [Outlet]
        private NSTextField lblViewSavedFilters { get; set; }

        [Outlet]
        private NSTabView tabView { get; set; }

        /// <summary>
        /// The five command view outlets are replaced in InitializeCustomViews with views built by
        /// CreateCommandView.
        /// </summary>
        [Outlet]
        private ViewWithCommand viewCommandClear { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandGroup { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandInstrument { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandSaveFilters { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandViewSavedFilters { get; set; }

        /// <summary>
        /// Each non-null outlet is disposed and then set to null, so calling this a second time
        /// finds nothing to release.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (boxGroup != null)
            {
                boxGroup.Dispose();
                boxGroup = null;
            }

            if (boxGroupCount != null)
            {
                boxGroupCount.Dispose();
                boxGroupCount = null;
            }

            if (boxInstrument != null)
            {
                boxInstrument.Dispose();
                boxInstrument = null;
            }

            if (boxInstrumentCount != null)
            {
                boxInstrumentCount.Dispose();
                boxInstrumentCount = null;
            }

            if (lblClear != null)
            {
                lblClear.Dispose();
                lblClear = null;
            }

            if (lblGroup != null)
            {
                lblGroup.Dispose();
                lblGroup = null;
            }

            if (lblGroupCount != null)
            {
                lblGroupCount.Dispose();
                lblGroupCount = null;
            }

            if (lblInstrument != null)
            {
                lblInstrument.Dispose();
                lblInstrument = null;
            }

            if (lblInstrumentCount != null)
            {
                lblInstrumentCount.Dispose();
                lblInstrumentCount = null;
            }

            if (lblSaveFilters != null)
            {
                lblSaveFilters.Dispose();
                lblSaveFilters = null;
            }

            if (lblViewSavedFilters != null)
            {
                lblViewSavedFilters.Dispose();
                lblViewSavedFilters = null;
            }

            if (tabView != null)
            {
                tabView.Dispose();
                tabView = null;
            }

            // viewCommandClear and viewCommandViewSavedFilters are separate objects in the same
            // box, so each is disposed on its own.
            if (viewCommandClear != null)
            {
                viewCommandClear.Dispose();
                viewCommandClear = null;
            }

            if (viewCommandGroup != null)
            {
                viewCommandGroup.Dispose();
                viewCommandGroup = null;
            }

            if (viewCommandInstrument != null)
            {
                viewCommandInstrument.Dispose();
                viewCommandInstrument = null;
            }

            if (viewCommandSaveFilters != null)
            {
                viewCommandSaveFilters.Dispose();
                viewCommandSaveFilters = null;
            }

            if (viewCommandViewSavedFilters != null)
            {
                viewCommandViewSavedFilters.Dispose();
                viewCommandViewSavedFilters = null;
            }
        }
    }
}
