/*
 * Declares the collection view item for a shared-music tile, which the Objective-C runtime can
 * create by its registered name. Its constructors cover each creation path: plain allocation,
 * unarchiving from a coder, and wrapping a native handle that already exists.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Item for a shared-music tile. It is registered under the name the nib and collection view
	/// use to create it.
	/// </summary>
	[Register("SharedMusicCellItem")]
	public class SharedMusicCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharedMusicCellItem() { }

		/// <summary>
		/// Runs when the item is unarchived, as when it loads from a nib. The coder goes straight
		/// to the base so it can restore the archived state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharedMusicCellItem(NSCoder coder) : base(coder) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected SharedMusicCellItem(NSObjectFlag t) : base(t) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal SharedMusicCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharedMusicCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) { }
		#endregion

		#region Private Variables
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseDesignerOutlets()
		{
		}
		#endregion
	}
}
