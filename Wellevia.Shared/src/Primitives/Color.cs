/*
 * Value type of four byte colour channels; each static preset returns a new instance on every
 * read.
 */
using System;

namespace Wellevia.Shared.Primitives
{
	public partial struct Color : IEquatable<Color>
	{
		public byte Alpha { get; set; }
		public byte Red { get; set; }
		public byte Green { get; set; }
		public byte Blue { get; set; }
		public static Color White
		{
			get
			{
				return new Color(255, 255, 255);
			}
		}

		public static Color Black
		{
			get
			{
				return new Color(0, 0, 0);
			}
		}

		public static Color Transparent
		{
			get
			{
				// Passes zero for all four constructor arguments, unlike the three-argument
				// presets above.
				return new Color(0, 0, 0, 0);
			}
		}
	}
}
