/*
 * Provides two appearance settings for rounded buttons through IRoundedButtonSettings.
 * TextLeftImageGreen stores normal and disabled colours, the visibility of the left image, the
 * right image and the content, and the font, each property simply keeping its field.
 * GreenButtonWithWhiteText inherits all of that and only pins the left-image flag to false.
 */
using System.Runtime.CompilerServices;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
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
			get { return _borderColor; }
			set
			{
				_borderColor = value;
			}
		}

		public NSColor BackgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				_backgroundColor = value;
			}
		}

		public NSColor TextColor
		{
			get { return _textColor; }
			set
			{
				_textColor = value;
			}
		}

		public NSColor ImageColor
		{
			get { return _imageColor; }
			set
			{
				_imageColor = value;
			}
		}

		public NSColor BorderColorDisabled
		{
			get { return _borderColorDisabled; }
			set
			{
				_borderColorDisabled = value;
			}
		}

		public NSColor BackgroundColorDisabled
		{
			get { return _backgroundColorDisabled; }
			set
			{
				_backgroundColorDisabled = value;
			}
		}

		public NSColor TextColorDisabled
		{
			get { return _textColorDisabled; }
			set
			{
				_textColorDisabled = value;
			}
		}

		public NSColor ImageColorDisabled
		{
			get { return _imageColorDisabled; }
			set
			{
				_imageColorDisabled = value;
			}
		}

		/// <summary>
		/// Virtual so GreenButtonWithWhiteText can override the getter; a read through such an
		/// instance gets the override, not _isLeftImageVisible.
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
			get { return _isRightImageVisible; }
			set
			{
				_isRightImageVisible = value;
			}
		}

		public bool IsContentVisible
		{
			get { return _isContentVisible; }
			set
			{
				_isContentVisible = value;
			}
		}

		public NSFont Font
		{
			get { return _font; }
			set
			{
				_font = value;
			}
		}

		/// <summary>
		/// Sets nothing: colours and font are null and every flag false until assigned.
		/// </summary>
		public TextLeftImageGreen()
		{
		}
	}

	/// <summary>
	/// Colours and font still start null here and must be assigned as on the base class.
	/// </summary>
	public class GreenButtonWithWhiteText : TextLeftImageGreen
	{
		/// <summary>
		/// No setter is declared, so an assignment still reaches the base setter and stores
		/// _isLeftImageVisible, yet every read returns false.
		/// </summary>
		public override bool IsLeftImageVisible { get => false; }
		public GreenButtonWithWhiteText()
		{
		}
	}
}
