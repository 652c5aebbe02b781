/*
 * Holds a two-dimensional size as two floats behind Width and Height properties that read and
 * write their fields directly. Each accessor is marked NoInlining, so every access stays a method
 * call. A default Size is zero by zero.
 */
namespace Wellevia.Shared.Primitives
{
	using System;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;

	public partial struct Size : IEquatable<Size>
	{
		/// <summary>
		/// Width and height are stored as given, with no check against negative values.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float width;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float height;

		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.width;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.width = value;
			}
		}

		public float Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.height;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.height = value;
			}
		}

	}
}
