/*
 * Stores a float rectangle by its four edges and derives its size and centre from them. Width is
 * Right minus Left and Height is Bottom minus Top. No setter keeps the edges in order, so swapped
 * edges give negative sizes.
 */
namespace Wellevia.Shared.Primitives
{
	using System;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;

	public partial struct Rect : IEquatable<Rect>
	{
		/// <summary>
		/// The backing fields are hidden from the debugger, which shows the public properties
		/// instead.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float left;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float top;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float right;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float bottom;

		public float Left
		{
			// Every accessor in this struct is marked NoInlining, so each read or write stays a
			// real method call.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.left;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.left = value;
			}
		}

		public float Top
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.top;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.top = value;
			}
		}

		public float Right
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.right;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.right = value;
			}
		}

		public float Bottom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bottom;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.bottom = value;
			}
		}

		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// For example, Left 10 and Right 30 give a Width of 20.
				return this.right - this.left;
			}
		}

		public float Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bottom - this.top;
			}
		}

		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The float sizes are compared with the double 0.0. The result is true only when
				// both are exactly zero, so a rectangle with zero width and height 5 is not empty,
				// and neither is one with negative sizes.
				return this.Width == 0.0 && this.Height == 0.0;
			}
		}

		public float MidX
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Offsets from the left edge by half the width: Left 10 and Right 30 give 10 + 10
				// = 20.
				return this.left + this.Width / 2.0f;
			}
		}

		public float MidY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Works the same way as MidX on the vertical axis: Top 4 and Bottom 8 give 4 + 2 =
				// 6.
				return this.top + this.Height / 2.0f;
			}
		}
	}
}
