using System.Runtime.CompilerServices;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
	/// <summary>
	/// Settings for a button with a green border and green text. Every property is write-only, so
	/// the values are stored here and cannot be read back through this class.
	/// </summary>
	public class ButtonWithGreenBorderAndGreenText : IRoundedButtonSettings
	{
		NSColor _borderColor;

		NSColor _backgroundColor;

		NSColor _textColor;

		NSColor _imageColor;

		NSColor _borderColorDisabled;

		NSColor _backgroundColorDisabled;

		NSColor _textColorDisabled;

		NSColor _imageColorDisabled;

		bool _isLeftImageVisible;

		bool _isRightImageVisible;

		bool _isContentVisible;

		NSFont _font;

		public NSColor BorderColor
		{
			set
			{
				_borderColor = value;
			}
		}

		public NSColor BackgroundColor
		{
			set
			{
				_backgroundColor = value;
			}
		}

		public NSColor TextColor
		{
			set
			{
				_textColor = value;
			}
		}

		public NSColor ImageColor
		{
			set
			{
				_imageColor = value;
			}
		}

		public NSColor BorderColorDisabled
		{
			set
			{
				_borderColorDisabled = value;
			}
		}

		public NSColor BackgroundColorDisabled
		{
			set
			{
				_backgroundColorDisabled = value;
			}
		}

		public NSColor TextColorDisabled
		{
			set
			{
				_textColorDisabled = value;
			}
		}

		public NSColor ImageColorDisabled
		{
			set
			{
				_imageColorDisabled = value;
			}
		}

		/// <summary>
		/// Virtual, so a subclass can change how the left image flag is stored.
		/// </summary>
		public virtual bool IsLeftImageVisible
		{
			set
			{
				_isLeftImageVisible = value;
			}
		}

		public bool IsRightImageVisible
		{
			set
			{
				_isRightImageVisible = value;
			}
		}

		public bool IsContentVisible
		{
			set
			{
				_isContentVisible = value;
			}
		}

		public NSFont Font
		{
			set
			{
				_font = value;
			}
		}

		public ButtonWithGreenBorderAndGreenText()
		{
		}
	}
}
