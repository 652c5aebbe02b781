/*
 * Collection view item for playlist cells; the parameterless constructor marks its view for redraw
 * and unhides it, while the other constructors forward coder, flag, handle or nib name and bundle
 * to NSCollectionViewItem.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.TableSources;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	[Register("PlaylistCellItem")]
	public class PlaylistCellItem : NSCollectionViewItem
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlaylistCellItem()
			: base()
		{
			// NeedsDisplay asks AppKit to redraw the view on its next display pass.
			this.View.NeedsDisplay = true;

			// Shown regardless of the hidden state the view was created with.
			View.Hidden = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlaylistCellItem(NSCoder coder) : base(coder) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected PlaylistCellItem(NSObjectFlag t) : base(t) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal PlaylistCellItem(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlaylistCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull) { }
		#endregion

		#region Private Variables
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseDesignerOutlets()
		{
		}
		#endregion
	}
}
