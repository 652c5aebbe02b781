/*
 * A check box view whose outer border and inner square take one set of colours when selected and
 * another when released. Each colour, width and spacing setter stores its value and repaints for
 * the current state at once, so they can be set in any order. Adding the first subview runs a
 * one-time setup that paints the released look and installs the repaint handler. After that, each
 * mouse down flips the state, repaints, and passes the new state to the handler.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
	[Register("OnboardingCheckBox")]
	public class OnboardingCheckBox : CustomViewBase<OnboardingCheckBox>
	{
		/// <summary>
		/// The inner square that carries the check mark styling; it is connected from the XIB and
		/// disposed with this view.
		/// </summary>
		[Outlet]
		private NSView checkSquare { get; set; }

		/// <summary>
		/// The current state starts false, so the released colours are the initial look.
		/// </summary>
		private bool _isSelected;
		private bool _initialized;
		private float _borderWidth;
		private float _checkMarkBorderWidth;
		private nfloat _checkMarkSpacing;
		private EventHandler<bool> _onStateChange;
		/// <summary>
		/// The setter is write-only and replaces any earlier handler rather than adding to it.
		/// Initialize later puts its own repaint handler in this slot.
		/// </summary>
		public EventHandler<bool> OnStateChange
		{
			set
			{
				_onStateChange = value;
			}
		}

		private NSColor _selectedBorderColor;
		public NSColor SelectedBorderColor
		{
			set
			{
				_selectedBorderColor = value;
				// Uses the colour that matches the current state, so a new selected colour stays
				// invisible while the box is released.
				this.ApplyBorder(_isSelected ? _selectedBorderColor : _releaseBorderColor, _borderWidth);
			}
		}

		private NSColor _releaseBorderColor;
		public NSColor ReleaseBorderColor
		{
			set
			{
				_releaseBorderColor = value;
				this.ApplyBorder(_isSelected ? _selectedBorderColor : _releaseBorderColor, _borderWidth);
			}
		}

		private NSColor _selectedSquareBorderColor;
		public NSColor SelectedSquareBorderColor
		{
			set
			{
				_selectedSquareBorderColor = value;
				checkSquare.ApplyBorder(_isSelected ? _selectedSquareBorderColor : _releaseSquareBorderColor, _checkMarkBorderWidth);
			}
		}

		private NSColor _selectedSquareBackgroundColor;
		public NSColor SelectedSquareBackgroundColor
        {
            set
            {
                _selectedSquareBackgroundColor = value;
                checkSquare.ApplyBackground(_isSelected ? this._selectedSquareBackgroundColor : this._releaseSquareBackgroundColor);
            }
        }

		private NSColor _releaseSquareBorderColor;
		public NSColor ReleaseSquareBorderColor
		{
			set
			{
				_releaseSquareBorderColor = value;
				checkSquare.ApplyBorder(_isSelected ? _selectedSquareBorderColor : _releaseSquareBorderColor, _checkMarkBorderWidth);
			}
		}

		private NSColor _releaseSquareBackgroundColor;
		public NSColor ReleaseSquareBackgroundColor
		{
			set
			{
				_releaseSquareBackgroundColor = value;
				checkSquare.ApplyBackground(_isSelected ? this._selectedSquareBackgroundColor : this._releaseSquareBackgroundColor);
			}
		}

		/// <summary>
		/// Setting the state repaints the outer border, the square's border and the square's
		/// background together, but raises no event; only MouseDown reports a change.
		/// </summary>
		public bool IsSelected
        {
            set
            {
				_isSelected = value;
                this.ApplyBorder(_isSelected ? _selectedBorderColor : _releaseBorderColor, _borderWidth);
                checkSquare.ApplyBorder(_isSelected ? _selectedSquareBorderColor : _releaseSquareBorderColor, _checkMarkBorderWidth);
                checkSquare.ApplyBackground(_isSelected ? _selectedSquareBackgroundColor : _releaseSquareBackgroundColor);
            }
        }

		public float CornerRadius
		{
			set
			{
				this.ApplyCornerRadius(value);
                checkSquare.ApplyCornerRadius(value);
			}
		}

		public float BorderWidth
        {
            set
            {
                _borderWidth = value;
                this.ApplyBorder(_isSelected ? _selectedBorderColor : _releaseBorderColor, value);
            }
        }

		public float CheckMarkBorderWidth
        {
            set
            {
                _checkMarkBorderWidth = value;
                checkSquare.ApplyBorder(_isSelected ? _selectedSquareBorderColor : _releaseSquareBorderColor, value);
            }
        }

		public nfloat CheckMarkSpacing
        {
            set
            {
                // The value is stored first so UpdateCheckMarkSpacing reads it. Before setup has
                // run, the relayout does nothing, so the spacing shows only when set again
                // afterwards.
                _checkMarkSpacing = value;
                UpdateCheckMarkSpacing();
            }
        }

		#region Constructors
		// We need the coder constructor for the designer to work
		public OnboardingCheckBox(NSCoder coder) : base(coder)
		{
		}

		// We need the handle constructor
		protected internal OnboardingCheckBox(IntPtr handle) : base(handle)
		{
		}

		// We need the CGRect constructor for the DesignTime
		public OnboardingCheckBox(CGRect frameRect) : base(frameRect)
		{
		}

		// We need the NoArgs constructors for the FormsRenderer
		public OnboardingCheckBox(): base()
		{
		}

		// We need the NSObjectFlag constructor for our subclasses
		protected OnboardingCheckBox(NSObjectFlag t) : base(t)
		{
		}
		#endregion

		#region NSResponder
		public override void MouseDown(NSEvent theEvent)
		{
			// Any click inside the view toggles the state. The IsSelected setter repaints first,
			// then the handler gets the new state; for example, released becomes selected and the
			// handler receives true.
			IsSelected = !_isSelected;
			_onStateChange?.Invoke(this, _isSelected);
		}
		#endregion

		#region NSView
		protected override void Dispose(bool disposing)
		{
            ReleaseDesignerOutlets();
			base.Dispose(disposing);
		}

		public override void AddSubview(NSView aView)
		{
			base.AddSubview(aView);
			// Every added subview comes through here, but Initialize acts only on the first call.
			// The re-add in UpdateCheckMarkSpacing is ignored because setup has already run.
			Initialize();
		}
		#endregion

		#region Private methods
		void Initialize()
		{
			if (_initialized) return;
			//Design
            this.ApplyBorder(_releaseBorderColor, _borderWidth);
			checkSquare.ApplyBorder(_releaseSquareBorderColor, _checkMarkBorderWidth);
			checkSquare.ApplyBackground(_releaseSquareBackgroundColor);

			// Any handler assigned through OnStateChange before setup is replaced here.
			OnStateChange = OnStateChanged;
			_initialized = true;
		}

		private void OnStateChanged(object sender, bool selected)
		{
			this.ApplyBorder(_isSelected ? _selectedBorderColor : _releaseBorderColor, _borderWidth);
			checkSquare.ApplyBackground(_isSelected ? _selectedSquareBackgroundColor : _releaseSquareBackgroundColor);
			checkSquare.ApplyBorder(_isSelected ? _selectedSquareBorderColor : _releaseSquareBorderColor, _checkMarkBorderWidth);
		}

		private void UpdateCheckMarkSpacing()
        {
            // Skipped until setup has run, and while the outlet is null or the square has no
            // superview.
            if (checkSquare != null && checkSquare.Superview != null && _initialized)
            {
                var xOffset = checkSquare.Frame.X;
                checkSquare.RemoveFromSuperview();
                // Keeps the square's x, sets its y to the spacing, and narrows it by the spacing
                // on both sides at a fixed height of 16. For example, a 200-wide view with spacing
                // 4 gives y 4 and width 192.
                checkSquare.Frame = new CGRect(xOffset, _checkMarkSpacing, this.Frame.Width - 2 * _checkMarkSpacing, 16);
                this.AddSubview(checkSquare);
            }
        }

		void ReleaseDesignerOutlets()
		{
			if (checkSquare != null)
			{
				checkSquare.Dispose();
				checkSquare = null;
			}
		}
		#endregion
	}
}
