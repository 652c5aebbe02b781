using System.Linq;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Mac.Views.Printing;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Prints a part from the work page of the running program against the server stand-in.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public async Task ChosenPagesAreAskedToBePaidAndStayUnpaid()
        {
            using var app = new MacApp();
            app.SignIn();
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed-dvorak-96", LinkType.Edition)));
            app.WaitFor(() => app.CurrentViewModel is WorktitleViewModel page && page.PartsCount == 4 ? page : null, "the work page");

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

            var payments = (await Mvx.IoCProvider.Resolve<IPrintPaymentService>().GetActive(null, "ed-dvorak-96"))
                .Where(payment => payment.InstrumentRef == "pt-dvorak-96-vn1").ToList();
            Assert.Contains(payments, payment => payment.PrintTransactionStatus == PrintTransactionStatus.Waiting && payment.Pages.SequenceEqual(new[] { 0 }));
            Assert.DoesNotContain(payments, payment => payment.PrintTransactionStatus == PrintTransactionStatus.Success);
            Assert.False(print.PageSelectorWindow.IsPaid);
        }
    }
}
