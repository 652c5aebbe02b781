// Stand-in for AppKit (macOS host, not available here): NSColor, an RGBA colour (components 0..1) and its CGColor.
using System;
using System.Globalization;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSColor : NSObject
	{
		public NSColor() { }
		protected NSColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			RedComponent = red;
			GreenComponent = green;
			BlueComponent = blue;
			AlphaComponent = alpha;
		}

		public virtual nfloat RedComponent { get; }
		public virtual nfloat GreenComponent { get; }
		public virtual nfloat BlueComponent { get; }
		public virtual nfloat AlphaComponent { get; }
		public virtual CGColor CGColor => new CGColor(RedComponent, GreenComponent, BlueComponent, AlphaComponent);

		public static NSColor FromRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromRgb(nfloat red, nfloat green, nfloat blue) => new NSColor(red, green, blue, 1);
		/// <summary>Byte components (0..255), as the integer overloads take them.</summary>
		public static NSColor FromRgba(int red, int green, int blue, int alpha) => new NSColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromRgb(int red, int green, int blue) => FromRgba(red, green, blue, 255);
		public static NSColor FromRgba(byte red, byte green, byte blue, byte alpha) => FromRgba((int)red, green, blue, alpha);
		public static NSColor FromRgb(byte red, byte green, byte blue) => FromRgba((int)red, green, blue, 255);
		public static NSColor FromDeviceRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => FromRgba(red, green, blue, alpha);
		public static NSColor FromDeviceRgba(int red, int green, int blue, int alpha) => FromRgba(red, green, blue, alpha);
		/// <summary>
		/// Stored as three equal RGB parts here, so RedComponent can be read; an AppKit white
		/// colour is in a grey colour space, and reading its red component throws.
		/// </summary>
		public static NSColor FromWhite(nfloat white, nfloat alpha) => new NSColor(white, white, white, alpha);

		/// <summary>A colour from a hex string "#RGB", "#RRGGBB" or "#AARRGGBB" (leading '#' optional).</summary>
		public static NSColor FromHex(string hex)
		{
			var text = (hex ?? string.Empty).Trim().TrimStart('#');
			if (text.Length == 3)
				text = string.Concat(text[0], text[0], text[1], text[1], text[2], text[2]);
			if (text.Length == 6)
				text = "FF" + text;
			if (text.Length != 8 || !uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
				throw new FormatException($"Not a hex colour: '{hex}'");
			return FromRgba((int)(argb >> 16 & 0xFF), (int)(argb >> 8 & 0xFF), (int)(argb & 0xFF), (int)(argb >> 24));
		}

		public static NSColor FromString(string hex) => FromHex(hex);

		public virtual NSColor ColorWithAlphaComponent(nfloat alpha) => new NSColor(RedComponent, GreenComponent, BlueComponent, alpha);
		/// <summary>
		/// Set and SetFill do nothing here, while AppKit makes this the colour of the current
		/// drawing context.
		/// </summary>
		public virtual void Set() { }
		public virtual void SetFill() { }

		public override bool Equals(NSObject other) => other is NSColor c && c.RedComponent == RedComponent && c.GreenComponent == GreenComponent
			&& c.BlueComponent == BlueComponent && c.AlphaComponent == AlphaComponent;
		public override int GetHashCode() => HashCode.Combine((double)RedComponent, (double)GreenComponent, (double)BlueComponent, (double)AlphaComponent);
		public override string Description => $"NSColor r:{RedComponent} g:{GreenComponent} b:{BlueComponent} a:{AlphaComponent}";

		public static NSColor Clear => new NSColor(0, 0, 0, 0);
		public static NSColor White => new NSColor(1, 1, 1, 1);
		public static NSColor Black => new NSColor(0, 0, 0, 1);
		public static NSColor Gray => new NSColor(0.5f, 0.5f, 0.5f, 1);
		public static NSColor LightGray => new NSColor(2 / 3f, 2 / 3f, 2 / 3f, 1);
		public static NSColor DarkGray => new NSColor(1 / 3f, 1 / 3f, 1 / 3f, 1);
		public static NSColor Red => new NSColor(1, 0, 0, 1);
		public static NSColor Green => new NSColor(0, 1, 0, 1);
		public static NSColor Blue => new NSColor(0, 0, 1, 1);
		public static NSColor Orange => new NSColor(1, 0.5f, 0, 1);
		/// <summary>
		/// Fixed black here; AppKit's control and text colours are system colours that follow the
		/// appearance, as in dark mode.
		/// </summary>
		public static NSColor ControlText => Black;
		public static NSColor TextColor => Black;
		public static NSColor TextBackgroundColor => White;
	}
}
