/*
 * Collection view item registered for the offline work title cell; the coder, flag and handle
 * constructors pass their argument to NSCollectionViewItem, while the parameterless and nib-name
 * constructors call its default constructor.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	[Register("WorktitleCollectionOfflineCellItem")]
	public class WorktitleCollectionOfflineCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionOfflineCellItem() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionOfflineCellItem(NSCoder coder) : base(coder) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected WorktitleCollectionOfflineCellItem(NSObjectFlag t) : base(t) { }

		/// <summary>
		/// Used by the runtime to wrap an existing native object from its handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal WorktitleCollectionOfflineCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionOfflineCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) { }
		#endregion
	}
}
