/*
 * Declares the collection view item for the multi-instrumental work-title tile. The runtime can
 * create it by its registered name, and it has the same set of constructors as the other tile
 * items.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Item for the multi-instrumental work-title tile. Its registered name keeps it separate from
	/// the single-instrument item.
	/// </summary>
	[Register("WorktitleMultiInstrumentalCollectionCellItem")]
	public class WorktitleMultiInstrumentalCollectionCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleMultiInstrumentalCollectionCellItem() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleMultiInstrumentalCollectionCellItem(NSCoder coder) : base(coder) { }

		/// <summary>
		/// A subclass can chain here to skip the default native init and do its own native setup
		/// instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected WorktitleMultiInstrumentalCollectionCellItem(NSObjectFlag t) : base(t) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal WorktitleMultiInstrumentalCollectionCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleMultiInstrumentalCollectionCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) { }
		#endregion
	}
}
