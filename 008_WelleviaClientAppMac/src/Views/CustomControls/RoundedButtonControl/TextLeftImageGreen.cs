using System.Runtime.CompilerServices;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
	/// <summary>
	/// Settings for a green button with text and an image on the left. Only IsLeftImageVisible can
	/// be read back, and subclasses may override it.
	/// </summary>
	public class TextLeftImageGreen : IRoundedButtonSettings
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
		/// Virtual, so a subclass can force a fixed value for the left image.
		/// </summary>
		public virtual bool IsLeftImageVisible
		{
			get => _isLeftImageVisible;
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

		public TextLeftImageGreen()
		{
		}
	}

	public class GreenButtonWithWhiteText : TextLeftImageGreen
	{
		/// <summary>
		/// Always reports false for the left image. This override has no setter, so a value set
		/// through the base setter is stored but never returned by this getter.
		/// </summary>
		public override bool IsLeftImageVisible { get => false; }
		public GreenButtonWithWhiteText()
		{
		}
	}
}
