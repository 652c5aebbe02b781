/*
 * Stores a 3x3 float matrix as nine separate fields and exposes each one through a plain get/set
 * property, plus a write-only indexer that takes a column and a row. No accessor checks or
 * normalizes its value. A default Matrix has all nine fields set to zero, so it is not the
 * identity matrix and each field must be set explicitly before use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Wellevia.Shared.Primitives
{
	public partial struct Matrix : IEquatable<Matrix>
	{
		/// <summary>
		/// The nine fields form a 3x3 matrix read by rows: row 0 is scaleX, skewX, transX; row 1 is
		/// skewY, scaleY, transY; row 2 is pers0, pers1, pers2.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float scaleX;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float transX;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float scaleY;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float transY;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float skewX;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float skewY;

		/// <summary>
		/// pers0, pers1 and pers2 make up the bottom row, and nothing here keeps them at 0, 0, 1.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float pers0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float pers1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float pers2;

		/// <summary>
		/// The nine properties follow the row layout and pass values straight to their fields, so
		/// any float, including NaN or infinity, is stored as given.
		/// </summary>
		public float ScaleX
		{
			// NoInlining stops the JIT from inlining this accessor, so each read or write stays a
			// real method call; every accessor in this struct carries the same attribute.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.scaleX;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.scaleX = value;
			}
		}

		public float SkewX
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.skewX;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.skewX = value;
			}
		}

		public float TransX
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.transX;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.transX = value;
			}
		}

		public float SkewY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.skewY;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.skewY = value;
			}
		}

		public float ScaleY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.scaleY;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.scaleY = value;
			}
		}

		public float TransY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.transY;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.transY = value;
			}
		}

		public float Pers0
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.pers0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.pers0 = value;
			}
		}

		public float Pers1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.pers1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.pers1 = value;
			}
		}

		public float Pers2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.pers2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.pers2 = value;
			}
		}

		/// <summary>
		/// The first index is the column and the second the row, so this[2, 0] sets transX and
		/// this[0, 1] sets skewY. Indices outside 0 to 2 are ignored without an error.
		/// </summary>
		public float this[int i, int j]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The tests run through row 0, then row 1, then row 2, taking the columns in
				// order, and each pair matches at most one branch. For i = 1 and j = 2, the first
				// seven tests fail and pers1 is set.
				if (i == 0 && j == 0)
				{
					this.scaleX = value;
				}
				else if (i == 1 && j == 0)
				{
					this.skewX = value;
				}
				else if (i == 2 && j == 0)
				{
					this.transX = value;
				}
				else if (i == 0 && j == 1)
				{
					this.skewY = value;
				}
				else if (i == 1 && j == 1)
				{
					this.scaleY = value;
				}
				else if (i == 2 && j == 1)
				{
					this.transY = value;
				}
				else if (i == 0 && j == 2)
				{
					this.pers0 = value;
				}
				else if (i == 1 && j == 2)
				{
					this.pers1 = value;
				}
				else if (i == 2 && j == 2)
				{
					this.pers2 = value;
				}
			}
		}
	}
}
