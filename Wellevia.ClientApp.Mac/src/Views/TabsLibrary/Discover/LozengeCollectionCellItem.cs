using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Collection view item for the lozenge cell. The Register name ties it to its nib, and the
	/// coder, flag and handle constructors pass their arguments on to a base constructor.
	/// </summary>
	[Register("LozengeCollectionCellItem")]
	public class LozengeCollectionCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionCellItem() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionCellItem(NSCoder coder) : base(coder) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected LozengeCollectionCellItem(NSObjectFlag t) : base(t) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal LozengeCollectionCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) { }
		#endregion
	}
}
