/*
 * Creates one print window view model for a requested option and wires its navigation callbacks so
 * each reports its target option and link to a single outgoing broadcaster. It then configures the
 * view model with the print link. Callers move between the edition, instrument and page selector
 * windows by passing the requested option back into this factory.
 */
using System;
using MvvmCross;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// Builds the print window of an option through the container, joins its navigation to the
    /// main print window and sets it up with the print link.
    /// </summary>
    public static class PrintingViewModelFactory
    {
        public static BasePrintViewModel GetPrintViewModel(PrintWindowOption option, Action<PrintWindowOption, PrintNavLink> outgoingBroadcaster, PrintNavLink parameters)
        {
            BasePrintViewModel viewModel;
            switch (option)
            {
                case PrintWindowOption.Edition:
                    // IoCConstruct creates a new instance each time, resolving its constructor
                    // dependencies from the container.
                    var edition = (WorktitlePrintViewModel)Mvx.IoCProvider.IoCConstruct(typeof(WorktitlePrintViewModel));
                    edition.NavigateToInstrument = link => outgoingBroadcaster(PrintWindowOption.Instrument, link);
                    viewModel = edition;
                    break;
                case PrintWindowOption.Instrument:
                    var instrument = (InstrumentPrintViewModel)Mvx.IoCProvider.IoCConstruct(typeof(InstrumentPrintViewModel));
                    instrument.NavigateToEditionWindow = link => outgoingBroadcaster(PrintWindowOption.Edition, link);
                    // The instrument window is the only one with two exits: back to the edition,
                    // or on to page selection.
                    instrument.NavigateToPageSelectorWindow = link => outgoingBroadcaster(PrintWindowOption.PageSelector, link);
                    viewModel = instrument;
                    break;
                case PrintWindowOption.PageSelector:
                    var pageSelector = (PageSelectorViewModel)Mvx.IoCProvider.IoCConstruct(typeof(PageSelectorViewModel));
                    pageSelector.NavigateToInstrumentWindow = link => outgoingBroadcaster(PrintWindowOption.Instrument, link);
                    viewModel = pageSelector;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(option), option, "No print window for this option.");
            }

            // Setup runs after the callbacks are set, so any navigation the view model starts
            // during setup already reaches the broadcaster.
            viewModel.Setup(parameters);
            return viewModel;
        }
    }
}
