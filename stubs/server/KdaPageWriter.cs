// Stand-in for the service's page renderer: writes the score pages the viewer reads, in the page
// format its reader takes. A page is one picture after another; a picture is its version byte,
// width and height (16-bit little-endian), a 32-bit path count, and each path as its colour
// (red, green, blue bytes), a 32-bit curve count and the curves. A curve is its type byte (0 move,
// 1 line, 2 cubic) and one point (three for a cubic); a point is its offset from the point written
// before it in the picture, two signed 16-bit values. The page's first picture is the music; a
// music page has a second one, its footer.
namespace Wellevia.Server;

public static class KdaPageWriter
{
	public const int Width = 1240, Height = 1754;
	const byte Version = 1;
	static readonly (byte R, byte G, byte B) Black = (0x11, 0x11, 0x11), Red = (0xB0, 0x1E, 0x28), Blue = (0x1F, 0x4E, 0x9C), Grey = (0x80, 0x80, 0x80);

	/// <summary>The page named in the seed (title, blank, music-*); null for a name it doesn't know.</summary>
	public static byte[] Page(string name)
	{
		var page = new MemoryStream();
		var w = new BinaryWriter(page);
		if (name == "blank") Write(w, new Picture());
		else if (name == "title") Write(w, Title());
		else if (name.StartsWith("music-")) { Write(w, Music(name)); Write(w, Footer(name)); }
		else return null;
		return page.ToArray();
	}

	class Picture
	{
		public readonly List<((byte R, byte G, byte B) Color, List<(byte Type, (int X, int Y)[] Points)> Curves)> Paths = new();
		List<(byte, (int, int)[])> Current => Paths[^1].Curves;
		public Picture Path((byte, byte, byte) color) { Paths.Add((color, new())); return this; }
		public Picture Move(int x, int y) { Current.Add((0, [(x, y)])); return this; }
		public Picture Line(int x, int y) { Current.Add((1, [(x, y)])); return this; }
		public Picture Cubic(int x1, int y1, int x2, int y2, int x, int y) { Current.Add((2, [(x1, y1), (x2, y2), (x, y)])); return this; }
		public Picture Rect((byte, byte, byte) color, int x, int y, int w, int h) => Path(color).Move(x, y).Line(x + w, y).Line(x + w, y + h).Line(x, y + h);
		/// <summary>An ellipse of four cubics (0.55 of the radius for the control points).</summary>
		public Picture Ellipse((byte, byte, byte) color, int cx, int cy, int rx, int ry)
		{
			int kx = rx * 55 / 100, ky = ry * 55 / 100;
			return Path(color).Move(cx + rx, cy).Cubic(cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry).Cubic(cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy)
				.Cubic(cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry).Cubic(cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy);
		}
	}

	static void Write(BinaryWriter w, Picture p)
	{
		w.Write(Version);
		w.Write((ushort)Width);
		w.Write((ushort)Height);
		w.Write(p.Paths.Count);
		var last = (X: 0, Y: 0);
		foreach (var (color, curves) in p.Paths)
		{
			w.Write([color.R, color.G, color.B]);
			w.Write(curves.Count);
			foreach (var (type, points) in curves)
			{
				w.Write(type);
				foreach (var point in points)
				{
					w.Write(checked((short)(point.X - last.X)));
					w.Write(checked((short)(point.Y - last.Y)));
					last = point;
				}
			}
		}
	}

	/// <summary>Title, subtitle and composer lines as bars, between two ornaments.</summary>
	static Picture Title()
	{
		var p = new Picture();
		p.Rect(Black, 270, 420, 700, 48).Rect(Black, 370, 500, 500, 26).Rect(Grey, 820, 600, 300, 20);
		foreach (var y in new[] { 340, 700 })
			p.Path(Blue).Move(320, y).Cubic(500, y - 40, 740, y + 40, 920, y).Line(920, y + 8).Cubic(740, y + 48, 500, y - 32, 320, y + 8);
		return p;
	}

	/// <summary>Ten staves with barlines and notes that differ from page to page, a slur and a red hairpin on every other staff.</summary>
	static Picture Music(string name)
	{
		var p = new Picture();
		var seed = name.Aggregate(17u, (h, c) => h * 31 + c);
		int Next(int n) { seed = seed * 1103515245 + 12345; return (int)(seed >> 16) % n; }
		for (var staff = 0; staff < 10; staff++)
		{
			var top = 180 + staff * 145;
			for (var line = 0; line < 5; line++) p.Rect(Black, 100, top + line * 14, 1040, 2);
			foreach (var x in new[] { 100, 360, 620, 880, 1138 }) p.Rect(Black, x, top, 3, 58);
			var notes = new List<(int X, int Y)>();
			for (var bar = 0; bar < 4; bar++)
				for (var beat = 0; beat < 4; beat++)
				{
					var (x, y) = (140 + bar * 260 + beat * 58, top + Next(9) * 7);
					notes.Add((x, y));
					p.Ellipse(Black, x, y, 9, 6).Rect(Black, x + 7, y - 44, 2, 44);
				}
			if (staff % 2 == 0)
			{
				var (a, b) = (notes[1], notes[6]);
				p.Path(Black).Move(a.X, a.Y - 56).Cubic(a.X + 60, a.Y - 96, b.X - 60, b.Y - 96, b.X, b.Y - 56).Line(b.X, b.Y - 52).Cubic(b.X - 60, b.Y - 88, a.X + 60, a.Y - 88, a.X, a.Y - 52);
				p.Path(Red).Move(400, top + 100).Line(600, top + 88).Line(600, top + 91).Line(404, top + 100).Line(600, top + 109).Line(600, top + 112);
			}
		}
		return p;
	}

	/// <summary>The footer: a rule and the page's mark, in grey.</summary>
	static Picture Footer(string name) => new Picture().Rect(Grey, 100, 1660, 1040, 1).Rect(Grey, 600, 1680, 20 + 10 * (name[^1] - 'a'), 14);
}
