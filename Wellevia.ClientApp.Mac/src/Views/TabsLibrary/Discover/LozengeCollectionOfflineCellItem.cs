/*
 * Collection view item registered for the offline lozenge cell; the coder, flag and handle
 * constructors pass their argument to NSCollectionViewItem, while the parameterless and nib-name
 * constructors call its default constructor.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	[Register("LozengeCollectionOfflineCellItem")]
	public class LozengeCollectionOfflineCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionOfflineCellItem() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionOfflineCellItem(NSCoder coder) : base(coder) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected LozengeCollectionOfflineCellItem(NSObjectFlag t) : base(t) { }

		/// <summary>
		/// Used by the runtime to wrap an existing native object from its handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal LozengeCollectionOfflineCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionOfflineCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) { }
		#endregion
	}
}
