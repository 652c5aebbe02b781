// Stand-in for the service's page renderer: writes the score pages the viewer reads, in the page
// format its reader takes. A page is one picture after another; a picture is its version byte,
// width and height (16-bit little-endian), a 32-bit path count, and each path as its colour
// (red, green, blue bytes), a 32-bit curve count and the curves. A curve is its type byte (0 move,
// 1 line, 2 cubic) and one point (three for a cubic); a point is its offset from the point written
// before it in the picture, two signed 16-bit values. The page's first picture is the music; a
// music page has a second one, its footer. An uploaded PDF's page is drawn from the paths of its
// content (below); its text and images are not drawn.
using System.Globalization;
using System.IO.Compression;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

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
		/// <summary>The page's height; an upload's page takes its own aspect.</summary>
		public int H = Height;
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
		w.Write((ushort)p.H);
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

	/// <summary>
	/// Page number (from 1) of an uploaded PDF: its MediaBox fitted to the page's width, and the paths its
	/// content streams fill or stroke (m l c v y re h; f F f* B B* b b* S s; w, q Q cm, g G rg RG k K), a
	/// stroke as the outline of its segments. Null for a page the file doesn't have.
	/// </summary>
	public static byte[] Pdf(byte[] file, int number)
	{
		var text = Encoding.Latin1.GetString(file);
		var objects = new Dictionary<string, string>();
		foreach (Match m in Regex.Matches(text, @"(\d+)\s+\d+\s+obj\b(.*?)\bendobj", RegexOptions.Singleline)) objects[m.Groups[1].Value] = m.Groups[2].Value;
		var page = objects.Values.Where(o => Regex.IsMatch(o, @"/Type\s*/Page\b")).ElementAtOrDefault(number - 1);
		if (page == null) return null;
		var box = Regex.Match(page, @"/MediaBox\s*\[([^\]]*)\]") is { Success: true } own ? own : Regex.Match(text, @"/MediaBox\s*\[([^\]]*)\]");
		float[] b = box.Success ? box.Groups[1].Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : [0, 0, 612, 792];
		var scale = Width / (b[2] - b[0]);
		var picture = new Picture { H = (int)((b[3] - b[1]) * scale) };
		var content = string.Concat(Regex.Matches(Regex.Match(page, @"/Contents\s*(\[[^\]]*\]|\d+\s+\d+\s+R)").Groups[1].Value, @"(\d+)\s+\d+\s+R")
			.Select(r => Stream(objects.GetValueOrDefault(r.Groups[1].Value)) + "\n"));

		// The page's top left is (0, 0); the PDF's y goes up.
		var ctm = new Matrix3x2(scale, 0, 0, -scale, -b[0] * scale, b[3] * scale);
		(byte, byte, byte) fill = (0, 0, 0), stroke = (0, 0, 0);
		var width = 1f;
		var saved = new Stack<(Matrix3x2, (byte, byte, byte), (byte, byte, byte), float)>();
		var path = new List<(byte Type, Vector2[] Points)>();
		var a = new List<float>();
		Vector2 P(int i) => Vector2.Transform(new(a[i], a[i + 1]), ctm);
		void Add(byte type, params Vector2[] points) => path.Add((type, points));
		(int, int) Point(Vector2 v) => (Math.Clamp((int)MathF.Round(v.X), -8000, 8000), Math.Clamp((int)MathF.Round(v.Y), -8000, 8000));
		(byte, byte, byte) Color(int n) => n == 1 ? ((byte)(a[0] * 255), (byte)(a[0] * 255), (byte)(a[0] * 255))
			: n == 3 ? ((byte)(a[0] * 255), (byte)(a[1] * 255), (byte)(a[2] * 255))
			: ((byte)((1 - a[0]) * (1 - a[3]) * 255), (byte)((1 - a[1]) * (1 - a[3]) * 255), (byte)((1 - a[2]) * (1 - a[3]) * 255));
		void Fill()
		{
			if (path.Count > 0) picture.Path(fill).Paths[^1].Curves.AddRange(path.Select(c => (c.Type, c.Points.Select(Point).ToArray())));
		}
		void Stroke()
		{
			// Each segment (a cubic in eight) as a quad of the line's width, all turning the same way.
			var half = MathF.Max(width * MathF.Sqrt(MathF.Abs(ctm.GetDeterminant())), 1) / 2;
			var outline = picture.Path(stroke).Paths[^1].Curves;
			var at = Vector2.Zero;
			foreach (var (type, points) in path)
			{
				var from = at;
				var ends = type == 2 ? Enumerable.Range(1, 8).Select(i => i / 8f).Select(t => (1 - t) * (1 - t) * (1 - t) * from + 3 * (1 - t) * (1 - t) * t * points[0] + 3 * (1 - t) * t * t * points[1] + t * t * t * points[2]) : points.Take(1);
				foreach (var end in ends)
				{
					if (type != 0 && end != at)
					{
						var n = Vector2.Normalize(new Vector2(at.Y - end.Y, end.X - at.X)) * half;
						outline.AddRange(new[] { at + n, end + n, end - n, at - n }.Select((v, i) => ((byte)(i == 0 ? 0 : 1), new[] { Point(v) })));
					}
					at = end;
				}
			}
		}
		var start = Vector2.Zero;
		foreach (Match t in Regex.Matches(content, @"\((?:\\.|[^\\)])*\)|<<|>>|<[^>]*>|/[^\s/\[\]()<>]+|[-+]?(?:\d+\.?\d*|\.\d+)|[A-Za-z'""*]+|\S"))
		{
			if (float.TryParse(t.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var x)) { a.Add(x); continue; }
			if (!char.IsLetter(t.Value[0]) && t.Value[0] is not '\'' and not '"') continue;
			var current = path.Count > 0 ? path[^1].Points[^1] : start;
			switch (t.Value)
			{
				case "q": saved.Push((ctm, fill, stroke, width)); break;
				case "Q": if (saved.Count > 0) (ctm, fill, stroke, width) = saved.Pop(); break;
				case "cm": ctm = new Matrix3x2(a[0], a[1], a[2], a[3], a[4], a[5]) * ctm; break;
				case "w": width = a[0]; break;
				case "g" or "rg" or "k": fill = Color(a.Count); break;
				case "G" or "RG" or "K": stroke = Color(a.Count); break;
				case "m": Add(0, start = P(0)); break;
				case "l": Add(1, P(0)); break;
				case "c": Add(2, P(0), P(2), P(4)); break;
				case "v": Add(2, current, P(0), P(2)); break;
				case "y": Add(2, P(0), P(2), P(2)); break;
				case "h": Add(1, start); break;
				case "re":
					Add(0, start = P(0));
					foreach (var (dx, dy) in new[] { (a[2], 0f), (a[2], a[3]), (0f, a[3]), (0f, 0f) })
						Add(1, Vector2.Transform(new(a[0] + dx, a[1] + dy), ctm));
					break;
				case "f" or "F" or "f*": Fill(); path.Clear(); break;
				case "S": Stroke(); path.Clear(); break;
				case "s": Add(1, start); Stroke(); path.Clear(); break;
				case "B" or "B*": Fill(); Stroke(); path.Clear(); break;
				case "b" or "b*": Add(1, start); Fill(); Stroke(); path.Clear(); break;
				case "n": path.Clear(); break;
			}
			a.Clear();
		}
		var bytes = new MemoryStream();
		Write(new BinaryWriter(bytes), picture);
		return bytes.ToArray();
	}

	/// <summary>An object's stream, inflated where it is Flate-encoded; empty where it has none.</summary>
	static string Stream(string obj)
	{
		var m = Regex.Match(obj ?? "", @"stream\r?\n(.*?)\r?\n?endstream", RegexOptions.Singleline);
		if (!m.Success || !obj.Contains("/FlateDecode")) return m.Success ? m.Groups[1].Value : "";
		using var inflated = new StreamReader(new ZLibStream(new MemoryStream(Encoding.Latin1.GetBytes(m.Groups[1].Value)), CompressionMode.Decompress), Encoding.Latin1);
		return inflated.ReadToEnd();
	}
}
