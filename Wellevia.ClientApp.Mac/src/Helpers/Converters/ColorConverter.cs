using System.Reflection;
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers.Converters
{
    /// <summary>
    /// Colours by name: the app's own colours first, then the system's.
    /// </summary>
    public static class ColorConverter
    {
        /// <summary>
        /// The colour of that name, or the fallback when no colour has it.
        /// </summary>
        public static NSColor TryParseStringEnum(string name, NSColor fallback)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase;
            var property = typeof(Colors).GetProperty(name ?? string.Empty, flags) ?? typeof(NSColor).GetProperty(name ?? string.Empty, flags);
            return property?.PropertyType == typeof(NSColor) ? (NSColor)property.GetValue(null) : fallback;
        }

        /// <summary>
        /// The colour of that name; clear when no colour has it.
        /// </summary>
        public static NSColor ToNSColor(this string name) => TryParseStringEnum(name, NSColor.Clear);
    }
}
