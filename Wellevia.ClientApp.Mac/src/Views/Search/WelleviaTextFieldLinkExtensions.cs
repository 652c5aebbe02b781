using AppKit;
using Foundation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    /// <summary>
    /// Link texts of the search result cells: a text field shows a text that opens a link of a
    /// given type when clicked, or plain text without a link.
    /// </summary>
    public static class WelleviaTextFieldLinkExtensions
    {
        /// <summary>
        /// Shows <paramref name="text"/> underlined in the link colour; a click opens the link of
        /// <paramref name="linkType"/> to <paramref name="id"/> (the text itself when no id is given).
        /// </summary>
        public static void HREFWithType(this WelleviaTextField field, string text, LinkType linkType, string id = null)
        {
            var link = new NavLink(id ?? text, linkType, text);
            field.AttributedStringValue = new NSAttributedString(text ?? string.Empty, font: field.Font,
                foregroundColor: Colors.GreenEvsanor, underlineStyle: NSUnderlineStyle.Single);
            field.Command = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(link));
            field.EnabledCommand = true;
            field.Hidden = false;
        }

        /// <summary>
        /// Removes the link: the field is emptied and a click no longer opens anything.
        /// </summary>
        public static void CleanButtonNote(this WelleviaTextField field)
        {
            field.EnabledCommand = false;
            field.Command = null;
            field.AttributedStringValue = new NSAttributedString(string.Empty);
        }

        /// <summary>
        /// Makes the field a plain text: its text in the field's font and text colour, no underline,
        /// and a click opens nothing.
        /// </summary>
        public static void ChangeAttribForNonLinkedText(this WelleviaTextField field)
        {
            field.EnabledCommand = false;
            field.Command = null;
            field.AttributedStringValue = new NSAttributedString(field.AttributedStringValue?.Value ?? string.Empty,
                font: field.Font, foregroundColor: field.TextColor);
        }
    }
}
