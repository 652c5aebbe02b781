using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl.Implementation
{
    /// <summary>
    /// Starting values of the red button family; each To… method turns them into the settings of
    /// one red button style. The rounded button takes its frame, text, margins and corners from
    /// itself, so only the colours and the font size are kept.
    /// </summary>
    public class DefaultRedButtonSettings
    {
        public DefaultRedButtonSettings(CGRect frame = default, NSColor backgroundColor = null, NSColor fontColor = null,
            string buttonText = null, float fontSize = 13.0f, float leftMargin = 0f, float rightMargin = 0f, float cornerRadius = 0f)
        {
            BackgroundColor = backgroundColor ?? Colors.WelleviaRed;
            FontColor = fontColor ?? NSColor.White;
            FontSize = fontSize;
        }

        public NSColor BackgroundColor { get; }
        public NSColor FontColor { get; }
        public float FontSize { get; }

        /// <summary>
        /// A filled button in the given colours, the same whether enabled or not.
        /// </summary>
        public IRoundedButtonSettings ToFollowButtonRedButtonSettings()
        {
            return new TextNoImageRed
            {
                BorderColor = NSColor.Clear,
                BorderColorDisabled = NSColor.Clear,
                BackgroundColor = BackgroundColor,
                BackgroundColorDisabled = BackgroundColor,
                TextColor = FontColor,
                TextColorDisabled = FontColor,
                IsContentVisible = true,
                Font = NSFont.SystemFontOfSize(FontSize)
            };
        }

        /// <summary>
        /// A text-only button, as for the forgotten-password link.
        /// </summary>
        public IRoundedButtonSettings ToForgottenPasswordButtonRedButtonSettings(NSColor textColor)
        {
            return ToTextOnlySettings(textColor);
        }

        /// <summary>
        /// A text-only button, as for ending the session.
        /// </summary>
        public IRoundedButtonSettings ToLogoutSessionButtonRedButtonSettings(NSColor textColor)
        {
            return ToTextOnlySettings(textColor);
        }

        private IRoundedButtonSettings ToTextOnlySettings(NSColor textColor)
        {
            return new TransparentTextRed
            {
                BorderColor = NSColor.Clear,
                BorderColorDisabled = NSColor.Clear,
                BackgroundColor = NSColor.Clear,
                BackgroundColorDisabled = NSColor.Clear,
                TextColor = textColor,
                TextColorDisabled = Colors.DisabledColor,
                IsContentVisible = true,
                Font = NSFont.SystemFontOfSize(FontSize)
            };
        }
    }
}
