/*
 * Declares the collection view item for the work-title tile. It is exposed to the Objective-C
 * runtime, with one constructor for each way the runtime or managed code can create it.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Item for the work-title tile. The Register name must match the one its nib refers to.
	/// </summary>
	[Register("WorktitleCollectionCellItem")]
	public class WorktitleCollectionCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionCellItem() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionCellItem(NSCoder coder) : base(coder) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected WorktitleCollectionCellItem(NSObjectFlag t) : base(t) { }

		/// <summary>
		/// The runtime calls this to wrap a native object that already exists, so no new native
		/// instance is made.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal WorktitleCollectionCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) { }
		#endregion
	}
}
