// Stand-in for CoreGraphics (macOS host, not available here): how drawing combines with what is below.
namespace CoreGraphics
{
	public enum CGBlendMode
	{
		Normal, Multiply, Screen, Overlay, Darken, Lighten, ColorDodge, ColorBurn, SoftLight, HardLight, Difference, Exclusion,
		Hue, Saturation, Color, Luminosity, Clear, Copy, SourceIn, SourceOut, SourceAtop, DestinationOver, DestinationIn,
		DestinationOut, DestinationAtop, XOR, PlusDarker, PlusLighter,
	}
}
