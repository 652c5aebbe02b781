/*
 * Drives the phone verification screens end to end in the running Mac app under an en-GB culture.
 * It starts verification on the main thread and keeps the returned task, types a number, then
 * switches the country through the filtered code list. Each PIN sent is read from the server log
 * by a pattern built from the view model's full phone number. A wrong PIN is submitted first, then
 * the one sent again, and the test ends when the kept task completes with true.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Phone verification as the app asks for it, typed and clicked through its screens, under a
    /// British locale (the screen starts on +44): typed digits enable Send, a country picked from
    /// the filtered list sets the prefix, the number gets a PIN, a wrong PIN is refused, the PIN
    /// sent again verifies the number.
    /// </summary>
    public class PhoneVerificationTests
    {
        [Fact]
        public void PinSentAgainVerifiesThePhoneAfterAWrongOne()
        {
            using var app = new MacApp();
            app.SignIn();
            Task<bool> verified = null;
            app.OnMainThread(() =>
            {
                // The start reads the country from the culture (LANG=en_GB.UTF-8 gives en-GB).
                CultureInfo.CurrentCulture = new CultureInfo("en-GB");
                // Clearing the culture's cached data means the verifier, started on the next line,
                // reads en-GB rather than values cached from an earlier culture.
                CultureInfo.CurrentCulture.ClearCachedData();
                // The task is kept outside the lambda; it completes only when the whole flow ends,
                // which the last steps wait on.
                verified = Mvx.IoCProvider.Resolve<IPhoneVerifier>().ShowPhoneVerification();
            });
            var phone = app.WaitForViewModel<PhoneVerificationViewModel>();
            var screen = app.Screen;
            var prefix = app.Part<NSTextField>(screen, "txtFldPhoneCode");
            var send = app.Part<ViewWithCommand>(screen, "viewCommandSend");
            Assert.Equal("+44", app.Read(() => prefix.StringValue));
            // With no digits typed, Send stays disabled; typing the number is what enables it.
            Assert.False(app.Read(() => send.Enabled));
            app.Type(app.Part<NSTextField>(screen, "txtFldPhoneInputNumber"), "7700900456");
            Assert.True(app.Read(() => send.Enabled));

            app.Click(app.Part<NSView>(screen, "viewCommandPhoneCode"));
            var list = app.WaitFor(() => app.Window.ActivePopups.OfType<CountryCodeListView>().LastOrDefault(), "the country list");
            var table = app.Part<NSTableView>(list, "tableView");
            // Waiting for the full list first (over 200 rows) means the single row seen after
            // typing comes from the filter, not from a list still loading.
            app.WaitUntil(() => table.RowCount > 200, "the countries");
            app.Type(app.Part<NSTextField>(app.Part<UnderlinedSearchField>(list, "_searchField"), "searchField"), "Germ");
            app.WaitUntil(() => table.RowCount == 1, "the filtered countries");
            // GetView with true makes row 0's view if it doesn't exist yet, so its country label
            // can be read.
            Assert.Equal("Germany", app.Part<NSTextField>(app.Read(() => table.GetView(0, 0, true)), "lblCountryName").StringValue);
            app.OnMainThread(() => table.SelectRow(0, false));
            // Picking the filtered country changes the prefix from +44 to +49 while the typed
            // digits stay, so Send is still enabled.
            app.WaitUntil(() => prefix.StringValue == "+49", "the picked country's prefix");
            Assert.True(app.Read(() => send.Enabled));
            app.Click(send);

            var pin = app.WaitForViewModel<PinVerificationViewModel>();
            var pinScreen = app.Screen;
            // Regex.Escape keeps a + in the full number from being read as a quantifier; the
            // captured group holds the code's digits.
            var codeLine = $@"Verification code for {Regex.Escape(app.Read(() => phone.FullPhone))}: (\d+)";
            var first = ServerLog.WaitFor(codeLine);
            var pinField = app.Part<NSTextField>(app.Part<OneTimePasswordView>(pinScreen, "_oneTimePasswordView"), "txtFld");
            var submit = app.Part<NSView>(pinScreen, "viewCommandSubmit");
            // The typed PIN always differs from the logged one: a logged 123456 gets 654321, and
            // any other code gets 123456.
            app.Type(pinField, first == "123456" ? "654321" : "123456");
            app.Click(submit);
            var message = app.Part<NSTextField>(pinScreen, "txtFldPinValidationMessage");
            app.WaitUntil(() => message.StringValue == "The code is not valid." && !message.Hidden, "the wrong PIN's message");

            var sendAgain = app.Part<NSTextField>(pinScreen, "txtSendAgain");
            app.OnMainThread(() => sendAgain.MouseDown(new NSEvent { Type = NSEventType.LeftMouseDown }));
            string again = null;
            // Each poll reads the code for the pattern again into again, and the wait ends only
            // once it differs from the first code.
            app.WaitUntil(() => (again = ServerLog.WaitFor(codeLine)) != first, "the PIN sent again");
            app.Type(pinField, again);
            app.Click(submit);

            app.WaitUntil(() => verified.IsCompleted, "the verification's end");
            Assert.True(verified.Result);
            Assert.True(Mvx.IoCProvider.Resolve<IPhoneVerifier>().IsVerified().Result);
            // The flow has left the PIN screen, so the current view model is no longer the PIN
            // one.
            Assert.NotSame(pin, app.CurrentViewModel);
        }
    }
}
