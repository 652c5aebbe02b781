using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
	[Register("SearchTabbedButton")]
	public partial class SearchTabbedButton : CustomViewBase<SearchTabbedButton>
	{
		/// <summary>
		/// Tab-style button whose label colour and font change with Enabled.
		/// </summary>
		NSColor _activeColor;
		NSColor _inactiveColor;
		NSFont _activeFont;
		NSFont _inactiveFont;

		[Outlet]
		NSTextField lbl { get; set; }

		[Outlet]
		NSBox underlineBox { get; set; }

		#region Constructors

		// We need the coder constructor for the designer to work
		public SearchTabbedButton(NSCoder coder) : base(coder)
		{
		}

		// We need the handle constructor
		protected internal SearchTabbedButton(IntPtr handle) : base(handle)
		{
		}

		// We need the CGRect constructor for the DesignTime
		public SearchTabbedButton(CGRect frameRect) : base(frameRect)
		{
		}

		// We need the NoArgs constructors for the FormsRenderer
		public SearchTabbedButton() : base()
		{
		}

		// We need the NSObjectFlag constructor for our subclasses
		protected SearchTabbedButton(NSObjectFlag t) : base(t)
		{
		}

		#endregion

		/// <summary>
		/// A tab button placed into the placeholder view and filling it; a click on it, selected or
		/// not, runs <paramref name="click"/> with the button.
		/// </summary>
		public SearchTabbedButton(NSView placeholder, Action<SearchTabbedButton> click) : this()
		{
			UIKitLikeExtensions.NSViewExtensions.AddSubviewFillXY(placeholder, this);
			AddGestureRecognizer(new NSClickGestureRecognizer(() => click?.Invoke(this)));
		}

		/// <summary>
		/// A tab button with the title; a click on it runs OnClickAction.
		/// </summary>
		public SearchTabbedButton(string title) : this()
		{
			StringValue = title;
			AddGestureRecognizer(new NSClickGestureRecognizer(() => OnClickAction?.Invoke()));
		}

		public Action OnClickAction { get; set; }

		/// <summary>
		/// How strongly the button keeps its size against being squeezed, and against being
		/// stretched.
		/// </summary>
		public NSLayoutPriority CompressionResistanceLevel { get; set; }

		public NSLayoutPriority ContentHuggingLevel { get; set; }

		public NSTextField ButtonText => lbl;

		/// <summary>
		/// A selected tab is shown enabled: active colour, font and underline.
		/// </summary>
		public bool IsSelected
		{
			get => Enabled;
			set => Enabled = value;
		}

		/// <summary>
		/// Write-only; any exception from ChangeColor, such as when the outlets are not connected
		/// yet, is swallowed so the value is still stored.
		/// </summary>
		public NSColor ActiveColor
		{
			set
			{
				_activeColor = value;
				try
				{
					ChangeColor();
				}
				catch (Exception ex)
				{

				}
			}
		}

		public NSColor InactveColor
		{
			set
			{
				_inactiveColor = value;
				try
				{
					ChangeColor();
				}
				catch (Exception ex)
				{

				}
			}
		}

		public NSFont ActiveFont
		{
			set
			{
				_activeFont = value;
				try
				{
					ChangeColor();
				}
				catch (Exception ex)
				{

				}
			}
		}

		public NSFont InactveFont
		{
			set
			{
				_inactiveFont = value;
				try
				{
					ChangeColor();
				}
				catch (Exception ex)
				{

				}
			}
		}

		#region NSView
		/// <summary>
		/// Each time the button is placed in a superview it starts with the inactive colour and no
		/// underline, whatever its previous state was.
		/// </summary>
		public override void ViewDidMoveToSuperview()
		{
			TrackMouse = true;
			lbl.TextColor = _inactiveColor;
			underlineBox.Hidden = true;
		}
		#endregion

		#region CustomViewBase
		protected override void StateEnabledChanged(bool currentValue)
		{
			ChangeColor();
		}
		#endregion

		#region NSResponder
		/// <summary>
		/// Clicks are passed on to the base only while the button is enabled, so a disabled tab
		/// does not react.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			if (this.Enabled)
	            base.MouseDown(theEvent);
		}
		#endregion

		public string StringValue
		{
			set
			{
				this.lbl.StringValue = value;
			}
		}

		NSTrackingArea _trackingArea;

		/// <summary>
		/// While true the button gets mouse-entered and mouse-exited events over its visible area.
		/// </summary>
		bool TrackMouse
		{
			set
			{
				if (_trackingArea != null)
				{
					RemoveTrackingArea(_trackingArea);
					_trackingArea = null;
				}

				if (value)
				{
					_trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
					AddTrackingArea(_trackingArea);
				}
			}
		}

		/// <summary>
		/// An enabled tab shows the active colour and font with its underline; a disabled one the
		/// inactive colour and font without it. A font that was never set leaves the label's font.
		/// </summary>
		void ChangeColor()
		{
			lbl.TextColor = Enabled ? _activeColor : _inactiveColor;
			lbl.Font = (Enabled ? _activeFont : _inactiveFont) ?? lbl.Font;
			underlineBox.Hidden = !Enabled;
		}

		void ReleaseDesignerOutlets()
		{
			if (lbl != null)
			{
				lbl.Dispose();
				lbl = null;
			}

			if (underlineBox != null)
			{
				underlineBox.Dispose();
				underlineBox = null;
			}
		}
	}
}
