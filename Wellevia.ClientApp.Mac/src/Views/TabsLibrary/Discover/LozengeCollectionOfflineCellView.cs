using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Offline lozenge view. It derives from NSView rather than BaseCollectionView, so it exposes
	/// no base-cell behaviour or outlets.
	/// </summary>
	[Register("LozengeCollectionOfflineCellView")]
	public class LozengeCollectionOfflineCellView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionOfflineCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionOfflineCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		#endregion

		// Shared initialization code
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Initialize()
		{
		}
	}
}
