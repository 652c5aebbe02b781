/*
 * Lozenge cell view whose image, label and command subviews come from its nib: the set-only
 * outlets img, lbl and viewCommand store them in private fields, and the read-only Img, Lbl and
 * ViewCommand properties hand them to other code. Both constructors call Initialize after the base
 * constructor has run.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Foundation;
using CoreGraphics;

using AppKit;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using ObjCRuntime;
using FFImageLoading.Transformations;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name, so a XIB can refer to
	/// it.
	/// </summary>
	[Register("LozengeCollectionCellView")]
	public class LozengeCollectionCellView : BaseCollectionView
	{
		#region Private Variables

		MvxCachedImageView _img;
		WelleviaTextField _lbl;
		ViewWithCommand _viewCommand;

		/// <summary>
		/// Returns null until the nib has connected the img outlet, so read these properties only
		/// after the view is loaded.
		/// </summary>
		public MvxCachedImageView Img { [MethodImpl(MethodImplOptions.NoInlining)]get { return _img; } }
		public WelleviaTextField Lbl { [MethodImpl(MethodImplOptions.NoInlining)]get { return _lbl; } }
		public ViewWithCommand ViewCommand { [MethodImpl(MethodImplOptions.NoInlining)]get { return _viewCommand; } }

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LozengeCollectionCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		#endregion

		// Shared initialization code
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseDesignerOutlets()
		{
		}

		#region Event Handlers

		/// <summary>
		/// The nib loader assigns this outlet by name; it has no getter, so managed code reads the
		/// value back only through Img.
		/// </summary>
		[Outlet]
		MvxCachedImageView img
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _img = value; }
		}

		[Outlet]
		WelleviaTextField lbl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lbl = value; }
		}

		[Outlet]
		ViewWithCommand viewCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _viewCommand = value; }
		}

		#endregion
	}
}
