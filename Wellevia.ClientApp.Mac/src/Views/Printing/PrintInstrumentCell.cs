/*
 * Print list row for one instrument part. It shows the part's title and a print time countdown,
 * and its print button checks the part before starting a print. The countdown arrives through the
 * RemainedPrintTime binding and UpdateTimerContainer, which disables printing while any time
 * remains. A print click reads the table's PrintItemTableSource and its view model, shows the
 * initialization alert, extracts the high quality file and builds a RendererHelper with a close
 * handler. Only then does it run the list's PrintCommand with this row's item.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.ScoreViewer.Models.Print;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using MvvmCross;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    [Register("PrintInstrumentCell")]
    public partial class PrintInstrumentCell : BaseTableViewCell<InstrumentViewModel>
    {
        public string RemainedPrintTime
        {
            set
            {
                // Skipped while timerLabel is not loaded; SetupCellView applies the item's current
                // time itself.
                if (timerLabel != null)
                {
                    UpdateTimerContainer(value);
                }
            }
        }

        /// <summary>
        /// The print list this cell is shown in.
        /// </summary>
        private PrintItemTableSource<InstrumentViewModel, PrintInstrumentCell> source => TableHost?.Source as PrintItemTableSource<InstrumentViewModel, PrintInstrumentCell>;

        public override void MouseDown(NSEvent theEvent)
        {
            // A click on the row opens the part's print window.
            ViewModel?.PrintCommand?.Execute(null);
        }

        protected override void SetBindings()
        {
            BindControl(title, vm => vm.Title);
            // The print time left, as it counts down, in timerLabel.
            new MvxFluentBindingDescription<PrintInstrumentCell, InstrumentViewModel>(this, this).For(nameof(RemainedPrintTime)).To(vm => vm.RemainedPrintTime).Apply();
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();

            // ViewModel and source are read when the button is clicked, so the checks use the
            // row's current item and table. The order picks one outcome: a missing Version asks
            // the user to select an instrument, then a missing PDF path reports a missing file,
            // then a paid part prints, and anything else reports no active subscription.
            printButton.AddClickAction((_) =>
            {
                if (string.IsNullOrEmpty(ViewModel.Version))
                {
                    source.Owner.View?.Window.Alert("Message_SelectAnInstrument".Translate());
                }
                else if (string.IsNullOrEmpty(ViewModel.PDFFilePath))
                {
                    source.Owner.View?.Window.Alert("Warning_FileNotFound".Translate());
                }
                else if (ViewModel.IsPaid)
                {
                    var currentPrintingInitializationPage = source.ViewModel.PrintingInitializationPage;
                    var instrumentCount = source.ViewModel.SelectedInstruments.Count;

                    // Shows which selected instrument is being prepared out of how many; for
                    // example, page 2 with three instruments selected gives 2/3.
                    var progress = $"{currentPrintingInitializationPage}/{instrumentCount}";
                    var cancelPopupInfoModel = new CancelInitializationModel();

                    // The alert's callback may replace cancelPopupInfoModel. RendererHelper below
                    // receives whatever the variable holds at the moment the helper is built.
                    AlertUtil.ShowPrintInitializationAlert(source.Owner.View?.Window, progress, safeReturn => { cancelPopupInfoModel = safeReturn; });
                    // The second countdown starts only when more than one instrument is selected,
                    // and the owner's window is then taken as a PrintInitializationControlsView.
                    if (source?.ViewModel?.SelectedInstruments != null && source.ViewModel.SelectedInstruments.Count > 1)
                    {
                        var printInitializationControlsView = source.Owner.View?.Window as PrintInitializationControlsView;
                        printInitializationControlsView.StartInitSecondCountDownTimer(ViewModel.Version);
                    }

                    var hqFilePath = PrintHelper.ExtractFile(ViewModel.PDFFilePath, ViewModel.DrmHqFilePath); //Extract or use already extracted version
                    source.ViewModel.HqFilePath = hqFilePath;

                    // This handler is given to RendererHelper. AppKit window calls must run on the
                    // main thread, so closing the owner's window and calling the view model's
                    // Close with a newly built NavigatorPopupViewModel are posted there.
                    EventHandler hideLiveActivity = (o, a) =>
                    {
                        MainThread.Post(() =>
                        {
                            source.Owner.View?.Window.PerformClose(source.Owner.View);
                            source.ViewModel.Close((NavigatorPopupViewModel)Mvx.IoCProvider.IoCConstruct(typeof(NavigatorPopupViewModel)));
                        });
                    };

                    // The shared print parameters and the renderer helper are set before
                    // PrintCommand runs with this row's item.
                    PrintingParameters.ViewModel = (PrintViewModel)source.ViewModel;
                    source.ViewModel.RendererHelper = new ClientApp.ScoreViewer.Models.Print.RendererHelper(ViewModel.PDFFilePath, hqFilePath, hideLiveActivity, cancelPopupInfoModel);

                    source.ViewModel.PrintCommand.Execute(ViewModel);
                }
                else
                {
                    source.Owner.View?.Window.Alert("Warning_NoActiveSubscription".Translate());
                }
            });

            // Puts the timer area into the state that matches the item's current time, before any
            // later binding update arrives.
            UpdateTimerContainer(ViewModel.RemainedPrintTime);

            // Permanent for AX
            pagesLabel.AccessibilityIdentifier = $"instrumentPages_{ViewModel?.Version}";
        }

        /// <summary>
        /// Any non-empty time shows the timer and clock and disables the print button; null or an
        /// empty string shows the print icon and enables the button. The label's text is set and
        /// resized in both cases.
        /// </summary>
        private void UpdateTimerContainer(string time)
        {
            {
                timerLabel.StringValue = time;
                timerLabel.TintAndResize();
            }

            {
                if (time != null && time != "")
                {
                    printIcon.Hidden = true;
                    timerLabel.Hidden = false;
                    clockIcon.Hidden = false;
                    printButton.Enabled = false;
                }
                else
                {
                    printIcon.Hidden = false;
                    timerLabel.Hidden = true;
                    clockIcon.Hidden = true;
                    printButton.Enabled = true;
                }
            }
        }

        [Outlet]
        NSImageView clockIcon { get; set; }

        [Outlet]
        NSCollectionView instrumentsCollectionView { get; set; }

        [Outlet]
        NSLayoutConstraint instrumentsWidthConstraint { get; set; }

        [Outlet]
        NSTextField pagesLabel { get; set; }

        [Outlet]
        ViewWithCommand printButton { get; set; }

        [Outlet]
        NSImageView printIcon { get; set; }

        [Outlet]
        NSTextField timerLabel { get; set; }

        [Outlet]
        NSTextField title { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is still set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (clockIcon != null)
            {
                clockIcon.Dispose();
                clockIcon = null;
            }

            if (instrumentsCollectionView != null)
            {
                instrumentsCollectionView.Dispose();
                instrumentsCollectionView = null;
            }

            if (instrumentsWidthConstraint != null)
            {
                instrumentsWidthConstraint.Dispose();
                instrumentsWidthConstraint = null;
            }

            if (pagesLabel != null)
            {
                pagesLabel.Dispose();
                pagesLabel = null;
            }

            if (printButton != null)
            {
                printButton.Dispose();
                printButton = null;
            }

            if (printIcon != null)
            {
                printIcon.Dispose();
                printIcon = null;
            }

            if (timerLabel != null)
            {
                timerLabel.Dispose();
                timerLabel = null;
            }

            if (title != null)
            {
                title.Dispose();
                title = null;
            }
        }
    }
}
