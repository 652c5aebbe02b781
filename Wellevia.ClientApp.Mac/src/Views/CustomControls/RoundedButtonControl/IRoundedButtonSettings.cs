using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    /// <summary>
    /// Colours, font and visibility flags of a rounded-button style, for the enabled and the
    /// disabled state.
    /// </summary>
    public interface IRoundedButtonSettings
    {
        NSColor BorderColor { get; set; }
        NSColor BackgroundColor { get; set; }
        NSColor TextColor { get; set; }
        NSColor ImageColor { get; set; }
        NSColor BorderColorDisabled { get; set; }
        NSColor BackgroundColorDisabled { get; set; }
        NSColor TextColorDisabled { get; set; }
        NSColor ImageColorDisabled { get; set; }
        bool IsLeftImageVisible { get; set; }
        bool IsRightImageVisible { get; set; }
        bool IsContentVisible { get; set; }
        NSFont Font { get; set; }
    }
}
