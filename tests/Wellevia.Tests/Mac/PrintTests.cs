using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Mac.Views.Printing;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;
using Wellevia.Tests.Core;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Prints a part from the work page of the running program against the server stand-in: a
    /// paid part's pages stay unpaid, the print window is left by its Cancel, a free part's
    /// chosen pages are printed, a layer made in the viewer is listed on its part's print page and
    /// printed over the pages, and a free part's print that the server refuses says so.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public async Task APaidPartsChosenPagesStayUnpaidAndAFreePartsArePrinted()
        {
            using var app = new MacApp();
            app.SignIn();
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000004-0000-0000-0000-000000009600", LinkType.Edition)));
            var work = app.WaitFor(() => app.CurrentViewModel is WorktitleViewModel page && page.PartsCount == 4 ? page : null, "the work page");

            // The work page's print control opens the print window at the edition and its parts.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "print"));
            var print = app.WaitForViewModel<MainPrintViewModel>();
            var tabs = app.Part<NSTabView>(app.Screen, "tabView");
            var edition = app.WaitFor(() => tabs.Selected?.ViewController is WorktitlePrintView && print.EditionPrintWindow?.HasParts == true ? print.EditionPrintWindow : null, "the edition's parts");
            Assert.Equal(new[] { "Violin I", "Violin II", "Viola", "Cello" }, edition.Parts.Select(part => part.Title));

            // A part opens at its instrument, from which its pages are chosen.
            app.OnMainThread(() => edition.Parts[0].PrintCommand.Execute(null));
            var instrument = app.WaitFor(() => tabs.Selected?.ViewController is InstrumentPrintView ? print.InstrumentPrintWindow : null, "the instrument");
            app.OnMainThread(() => instrument.NavigateToPageSelectCommand.Execute(null));
            var selector = app.WaitFor(() => tabs.Selected?.ViewController as PageSelectorPrintView, "the page selector");
            var pages = app.Part<NSCollectionView>(selector, "pagesCollectionView");
            var firstPage = app.WaitFor(() => pages.ItemAtIndex(0)?.View is PrintPageCell cell && print.PageSelectorWindow.Pages.TotalPages == 2 ? cell : null, "the part's pages");
            var pageNumber = app.Part<NSTextField>(firstPage, "pageNumberLabel");
            Assert.Equal("1", app.Read(() => pageNumber.StringValue));

            app.Click(app.Part<ViewWithCommand>(firstPage, "clickCommandView"));
            Assert.Equal(new[] { 1 }, print.PageSelectorWindow.Pages.SelectedNumbers);
            var proceed = app.Part<ViewWithCommand>(selector, "proceedContainer");
            Assert.True(app.Read(() => proceed.Enabled));

            // Proceeding asks for the page's payment at the checkout page, which is closed unpaid.
            app.Click(proceed);
            var checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            app.OnMainThread(() => checkout.ClosePopup(false));

            var payments = (await Mvx.IoCProvider.Resolve<IPrintPaymentService>().GetActive(null, "ed000004-0000-0000-0000-000000009600"))
                .Where(payment => payment.InstrumentRef == "pt-dvorak-96-vn1").ToList();
            Assert.Contains(payments, payment => payment.PrintTransactionStatus == PrintTransactionStatus.Waiting && payment.Pages.SequenceEqual(new[] { 0 }));
            Assert.DoesNotContain(payments, payment => payment.PrintTransactionStatus == PrintTransactionStatus.Success);
            Assert.False(print.PageSelectorWindow.IsPaid);

            // The print window shows no toolbar (IsToolbarVisible): its Cancel leaves it.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));
            app.WaitUntil(() => !(app.CurrentViewModel is MainPrintViewModel), "the print window's end");
            Assert.Equal(NSWindowSharingType.ReadOnly, app.Read(() => app.Window.SharingType));

            // Another work's print window lists its parts. Violin I is free: its page selection opens
            // the selector, where both its pages are chosen.
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", LinkType.Edition)));
            app.WaitFor(() => app.CurrentViewModel is WorktitleViewModel page && page != work && page.PartsCount > 0 ? page : null, "the free work's page");
            // Anna adds a layer to Violin I in the viewer, opened from the work's page.
            var score = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var panel = app.Read(() => score.Find<AnnotationLayers>().Single());
            app.OnMainThread(() => score.Click("Layers"));
            app.OnMainThread(() => ((IButtonController)panel.Find<Button>().Single(button => button.Text == "+")).SendClicked());
            ServerLog.WaitUntilQuiet();
            var dialog = app.Read(() => score.Find<AddAnnotationLayer>().Single());
            app.OnMainThread(() => dialog.Find<Entry>().Single().Text = "Bowings");
            app.OnMainThread(() => ((IButtonController)dialog.Find<Button>().Single(button => button.Text == "Create new layer")).SendClicked());
            app.WaitUntil(() => Mvx.IoCProvider.Resolve<IBookmarkManager>().Layers.Any(layer => layer.Name == "Bowings"), "the layer");
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", LinkType.Edition)));
            app.WaitFor(() => app.CurrentViewModel is WorktitleViewModel page && page.PartsCount > 0 ? page : null, "the free work's page");
            app.Click(app.Part<ViewWithCommand>(app.Screen, "print"));
            print = app.WaitForViewModel<MainPrintViewModel>();
            tabs = app.Part<NSTabView>(app.Screen, "tabView");
            var editionView = app.WaitFor(() => tabs.Selected?.ViewController as WorktitlePrintView, "the edition");
            var parts = app.Part<NSTableView>(editionView, "layersTableView");
            PrintInstrumentCell ViolinRow() => app.WaitFor(() => Enumerable.Range(0, (int)parts.RowCount).Select(row => parts.GetView(0, row, true) as PrintInstrumentCell)
                .FirstOrDefault(cell => cell?.Subviews.OfType<NSTextField>().Any(field => field.StringValue == "Violin I") == true), "the edition's parts");
            var violin = ViolinRow();
            // With no print time running, the row offers its print button, not a countdown.
            var (printButton, timer) = (app.Part<ViewWithCommand>(violin, "printButton"), app.Part<NSTextField>(violin, "timerLabel"));
            Assert.True(app.Read(() => printButton.Enabled && timer.Hidden));
            app.Click(violin);
            var instrumentView = app.WaitFor(() => tabs.Selected?.ViewController as InstrumentPrintView, "the instrument");
            app.Click(app.Part<ViewWithCommand>(instrumentView, "viewPageSelection"));
            selector = app.WaitFor(() => tabs.Selected?.ViewController as PageSelectorPrintView, "the page selector");
            pages = app.Part<NSCollectionView>(selector, "pagesCollectionView");
            app.WaitUntil(() => print.PageSelectorWindow.Pages.TotalPages == 2 && pages.ItemAtIndex(1)?.View is PrintPageCell, "the part's pages");
            foreach (var index in new[] { 0, 1 })
                app.Click(app.Part<ViewWithCommand>(app.Read(() => pages.ItemAtIndex(index).View), "clickCommandView"));
            Assert.Equal(new[] { 1, 2 }, print.PageSelectorWindow.Pages.SelectedNumbers);
            // The pages header counts the part's pages and the chosen ones.
            var (pagesCount, chosenCount) = (app.Part<NSTextField>(selector, "pagesCount"), app.Part<NSTextField>(selector, "selectedPagesCount"));
            app.WaitUntil(() => pagesCount.StringValue == "2" && chosenCount.StringValue == "2 pages", "the pages header's counts");
            // The selector lists the layer too, the viewer's bookmark layer beside it in its count.
            PrintLayerCell BowingsRow(NSTableView layers) => app.WaitFor(() => Enumerable.Range(0, (int)layers.RowCount).Select(row => layers.GetView(0, row, true) as PrintLayerCell)
                .FirstOrDefault(cell => cell?.Subviews.OfType<NSTextField>().Any(field => field.StringValue == "Bowings") == true), "the layer's row");
            var selectorBowings = BowingsRow(app.Part<NSTableView>(selector, "layersTableView"));
            var count = app.Part<NSTextField>(selector, "layersCount");
            Assert.Equal(2, app.Read(() => count.IntValue));
            // The layer's row clicked twice is cleared again: its mark hides, and the print leaves the layer out.
            var (rowClick, rowMark) = (app.Part<ViewWithCommand>(selectorBowings, "viewCommand"), app.Part<NSBox>(selectorBowings, "boxCheckMarkSelectAll"));
            app.Click(rowClick);
            Assert.False(app.Read(() => rowMark.Hidden));
            app.Click(rowClick);
            Assert.True(app.Read(() => rowMark.Hidden));
            var selectorLayerImages = ServerLog.Count(@"/v3/print/pt-mozart-525-vn1-p\d_\d - 200\b");

            // Proceeding takes the free payment and prints the two pages, without the layer's images.
            app.Click(app.Part<ViewWithCommand>(selector, "proceedContainer"));
            app.WaitUntil(() => NSPrintOperation.LastRun?.Document != null && app.Log.Contains("print pages 1, 2"), "the printed pages");
            ServerLog.WaitUntilQuiet();
            Assert.Equal(selectorLayerImages, ServerLog.Count(@"/v3/print/pt-mozart-525-vn1-p\d_\d - 200\b"));
            var pdf = Encoding.Latin1.GetString(NSPrintOperation.LastRun.Document);
            Assert.Equal(2, Regex.Matches(pdf, @"/Type\s*/Page\b").Count);

            // Back at the part's print page, its layers table lists the layer with the viewer's bookmark
            // layer; Select all's mark shows once each row's click has selected its layer, Select all
            // then clears them and the rows' marks with its own, and a click on the layer's row selects it.
            var printed = NSPrintOperation.LastRun;
            app.Click(app.Part<ViewWithCommand>(selector, "navigateToInstrumentContainer"));
            instrumentView = app.WaitFor(() => tabs.Selected?.ViewController as InstrumentPrintView, "the instrument");
            var table = app.Part<NSTableView>(instrumentView, "tbl");
            var bowings = BowingsRow(table);
            var rows = app.Read(() => Enumerable.Range(0, (int)table.RowCount).Select(row => (PrintLayerCell)table.GetView(0, row, true)).ToArray());
            var rowMarks = rows.Select(row => app.Part<NSBox>(row, "boxCheckMarkSelectAll")).ToArray();
            var (selectAll, mark, listed) = (app.Part<ViewWithCommand>(instrumentView, "viewCommandSelectAll"), app.Part<NSBox>(instrumentView, "boxCheckMarkSelectAll"), print.InstrumentPrintWindow.Layers);
            string[] Selected() => app.Read(() => listed.Items.Where(layer => layer.IsSelected).Select(layer => layer.Title).ToArray());
            Assert.True(app.Read(() => mark.Hidden));
            foreach (var row in rows)
                app.Click(app.Part<ViewWithCommand>(row, "viewCommand"));
            Assert.True(Selected().SequenceEqual(new[] { "Bookmarks", "Bowings" }) && !app.Read(() => mark.Hidden));
            app.Click(selectAll);
            Assert.True(Selected().Length == 0 && app.Read(() => mark.Hidden && rowMarks.All(rowMark => rowMark.Hidden)));
            app.Click(app.Part<ViewWithCommand>(bowings, "viewCommand"));
            Assert.Equal(new[] { "Bowings" }, Selected());

            // Its print prints both pages, each with the layer's image over it.
            app.WaitUntil(() => print.InstrumentPrintWindow.IsPaid, "the free part's print state");
            var layerImages = ServerLog.Count(@"/v3/print/pt-mozart-525-vn1-p2_2 - 200\b");
            app.Click(app.Part<RoundedButton>(instrumentView, "_callPrintApiButton"));
            app.WaitUntil(() => NSPrintOperation.LastRun != printed && NSPrintOperation.LastRun?.Document != null
                && ServerLog.Count(@"/v3/print/pt-mozart-525-vn1-p2_2 - 200\b") > layerImages, "the part printed with its layer's images");
            Assert.Equal(2, Regex.Matches(Encoding.Latin1.GetString(NSPrintOperation.LastRun.Document), @"/Type\s*/Page\b").Count);

            // Violin I paid on its own (the test's own call; the part is free, so its payment succeeds):
            // its row on the edition's page counts down the payment's print time, not the print button.
            await Mvx.IoCProvider.Resolve<IPrintPaymentService>().CreatePayment(new PrintPaymentRequest { EditionRef = "ed000002-0000-0000-0000-000000052500",
                InstrumentVersionRef = "pt-mozart-525-vn1-v1", Level = PrintTransactionLevel.Instrument.ToString(), Pages = new List<int>() });
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));
            app.WaitFor(() => app.CurrentViewModel as WorktitleViewModel, "the free work's page");
            app.Click(app.Part<ViewWithCommand>(app.Screen, "print"));
            tabs = app.Part<NSTabView>(app.Screen, "tabView");
            parts = app.Part<NSTableView>(app.WaitFor(() => tabs.Selected?.ViewController as WorktitlePrintView, "the edition"), "layersTableView");
            violin = ViolinRow();
            (printButton, timer) = (app.Part<ViewWithCommand>(violin, "printButton"), app.Part<NSTextField>(violin, "timerLabel"));
            app.WaitUntil(() => !timer.Hidden && Regex.IsMatch(timer.StringValue, @"^71\d:\d\d$") && !printButton.Enabled, "Violin I's print time");
        }

        [Fact]
        public async Task PrintAllSendsAnUnpaidEditionsPartsToTheirPaymentAndPrintsAFreeEditionsParts()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            WorktitlePrintView OpenEditionPrintWindow(string edition, int parts)
            {
                app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink(edition, LinkType.Edition)));
                app.WaitFor(() => app.CurrentViewModel is WorktitleViewModel page && page.PartsCount == parts ? page : null, "the work page");
                app.Click(app.Part<ViewWithCommand>(app.Screen, "print"));
                var print = app.WaitForViewModel<MainPrintViewModel>();
                var tabs = app.Part<NSTabView>(app.Screen, "tabView");
                return app.WaitFor(() => tabs.Selected?.ViewController is WorktitlePrintView view && print.EditionPrintWindow?.Parts.Count == parts
                    && print.EditionPrintWindow.Parts.All(part => part.PrintStatus.Quote != null) ? view : null, "the edition's parts and their prices");
            }

            // Beethoven's edition is not paid: its window shows its price (EUR 3.5 for its two parts).
            var editionView = OpenEditionPrintWindow("ed000003-0000-0000-0000-000000002400", 2);
            var price = app.Part<NSTextField>(editionView, "lblPrice");
            var priceGroup = app.Part<NSView>(editionView, "viewPriceGroupContainer");
            app.WaitUntil(() => price.StringValue.EndsWith("3.5/2") && !priceGroup.Hidden, "the edition's price");
            var printAll = app.Part<RoundedButton>(editionView, "_btn");
            Assert.Equal("Print All", app.Read(() => printAll.StringValue));

            // Print All sends each unpaid part to its payment: each checkout page is closed unpaid.
            var paymentService = Mvx.IoCProvider.Resolve<IPrintPaymentService>();
            var before = (await paymentService.GetActive(null, "ed000003-0000-0000-0000-000000002400")).Length;
            app.Click(printAll);
            var checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the violin's checkout");
            app.OnMainThread(() => checkout.ClosePopup(false));
            var second = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(popup => popup != checkout), "the piano's checkout");
            app.OnMainThread(() => second.ClosePopup(false));
            var payments = await paymentService.GetActive(null, "ed000003-0000-0000-0000-000000002400");
            Assert.Equal(new[] { "pt-beethoven-24-vn", "pt-beethoven-24-pf" }, payments.Skip(before).Where(payment => payment.PrintTransactionLevel == PrintTransactionLevel.Instrument).Select(payment => payment.InstrumentRef));
            Assert.DoesNotContain(payments, payment => payment.PrintTransactionStatus == PrintTransactionStatus.Success);
            Assert.False(app.Read(() => priceGroup.Hidden));
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));

            // The maple rag's parts are free: the window shows no price, and Print All prints each
            // part's pages (the flute's one, then the piano's two).
            editionView = OpenEditionPrintWindow("ed000006-0000-0000-0000-000000000002", 2);
            priceGroup = app.Part<NSView>(editionView, "viewPriceGroupContainer");
            app.WaitUntil(() => priceGroup.Hidden, "the free edition's paid state");
            app.Click(app.Part<RoundedButton>(editionView, "_btn"));
            app.WaitUntil(() => app.Log.Contains("print page 1?") && app.Log.Contains("print pages 1, 2?") && ServerLog.Count(@"/v3/print/pt-joplin-maple-pf-p2\b") > 0
                && NSPrintOperation.LastRun?.Document is { } document && Regex.Matches(Encoding.Latin1.GetString(document), @"/Type\s*/Page\b").Count == 2, "the printed parts");
            Assert.True(ServerLog.Count(@"/v3/print/pt-joplin-maple-fl-p1\b") > 0);
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));

            // Three more parts opened use up Ben's five free parts: the server refuses the next free
            // part's print, and the print window says so.
            using var server = new HttpClient { BaseAddress = new System.Uri(CoreTestServices.ApiUrl) };
            server.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await Mvx.IoCProvider.Resolve<IAccessTokenProvider>().GetAccessToken());
            foreach (var part in new[] { "pt-beethoven-24-vn", "pt-beethoven-24-pf", "pt-joplin-entertainer-pf" })
                (await server.GetAsync($"v3/instrument/{part}/page/{part}-p1")).Dispose();
            editionView = OpenEditionPrintWindow("ed000003-0000-0000-0000-000000002702", 1);
            var refused = Regex.Matches(app.Log, "Dialog \"Error\": This item is not available").Count;
            app.Click(app.Part<RoundedButton>(editionView, "_btn"));
            app.WaitUntil(() => app.Log.Contains("print pages 1, 2, 3?") && Regex.Matches(app.Log, "Dialog \"Error\": This item is not available").Count > refused, "the refused print's message");
        }
    }
}
