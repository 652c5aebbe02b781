using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Offline work-title view. It is a plain NSView with no outlets and no model binding.
	/// </summary>
	[Register("WorktitleCollectionOfflineCellView")]
	public class WorktitleCollectionOfflineCellView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionOfflineCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionOfflineCellView(NSCoder coder) : base(coder)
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
