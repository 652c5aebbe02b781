using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Printing;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Leaving the print window, and a free part's chosen pages printed from it.
    /// </summary>
    public class PrintPagesTests
    {
        [Fact]
        public void AFreePartsTwoChosenPagesArePrintedToATwoPagePdf()
        {
            using var app = new MacApp();
            app.SignIn();
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed-mozart-525", LinkType.Edition)));
            app.WaitFor(() => app.CurrentViewModel is WorktitleViewModel page && page.PartsCount > 0 ? page : null, "the work page");
            var printButton = app.Part<ViewWithCommand>(app.Screen, "print");
            app.Click(printButton);
            app.WaitForViewModel<MainPrintViewModel>();
            // The print window shows no toolbar (IsToolbarVisible): its Cancel leaves it.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));
            app.WaitUntil(() => !(app.CurrentViewModel is MainPrintViewModel), "the print window's end");
            Assert.Equal(NSWindowSharingType.ReadOnly, app.Read(() => app.Window.SharingType));

            app.Click(printButton);
            var print = app.WaitForViewModel<MainPrintViewModel>();
            var tabs = app.Part<NSTabView>(app.Screen, "tabView");
            var edition = app.WaitFor(() => tabs.Selected?.ViewController as WorktitlePrintView, "the edition");
            var parts = app.Part<NSTableView>(edition, "layersTableView");

            // The edition lists its parts. Violin I is free: its page selection opens the
            // selector, where both its pages are chosen.
            var violin = app.WaitFor(() => Enumerable.Range(0, (int)parts.RowCount).Select(row => parts.GetView(0, row, true) as PrintInstrumentCell)
                .FirstOrDefault(cell => cell?.Subviews.OfType<NSTextField>().Any(field => field.StringValue == "Violin I") == true), "the edition's parts");
            app.Click(violin);
            var instrument = app.WaitFor(() => tabs.Selected?.ViewController as InstrumentPrintView, "the instrument");
            app.Click(app.Part<ViewWithCommand>(instrument, "viewPageSelection"));
            var selector = app.WaitFor(() => tabs.Selected?.ViewController as PageSelectorPrintView, "the page selector");
            var pages = app.Part<NSCollectionView>(selector, "pagesCollectionView");
            app.WaitUntil(() => print.PageSelectorWindow.Pages.TotalPages == 2 && pages.ItemAtIndex(1)?.View is PrintPageCell, "the part's pages");
            foreach (var index in new[] { 0, 1 })
                app.Click(app.Part<ViewWithCommand>(app.Read(() => pages.ItemAtIndex(index).View), "clickCommandView"));
            Assert.Equal(new[] { 1, 2 }, print.PageSelectorWindow.Pages.SelectedNumbers);

            // Proceeding takes the free payment and prints the two pages.
            app.Click(app.Part<ViewWithCommand>(selector, "proceedContainer"));
            app.WaitUntil(() => NSPrintOperation.LastRun?.Document != null && app.Log.Contains("print pages 1, 2"), "the printed pages");
            var pdf = Encoding.Latin1.GetString(NSPrintOperation.LastRun.Document);
            Assert.Equal(2, Regex.Matches(pdf, @"/Type\s*/Page\b").Count);
        }
    }
}
