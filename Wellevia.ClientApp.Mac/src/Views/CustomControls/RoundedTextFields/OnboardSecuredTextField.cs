/*
 * Draws a secure text field with a thin gradient underline whose colour follows the field's state:
 * released, focused or validation error. Every constructor runs SetupView, which builds the line
 * layer 5 points above the bottom edge and installs a delegate holding the field only weakly. The
 * delegate sets State to Focused on each text change and to Released when editing ends, unless a
 * validation error is shown. The State setter recolours the line through OnEditing before raising
 * PropertyChanged, while the colour and height setters only store and notify, so their values show
 * at the next state change or resize.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
	[Register("OnboardSecuredTextField")]
	public partial class OnboardSecuredTextField : SecuredTextFieldWithKeyEvents, INotifyPropertyChanged
	{
		/// <summary>
		/// Underline layer: colour 0 stays the field's background colour from setup, colour 1 is
		/// the colour of the current state.
		/// </summary>
		CAGradientLayer _line;

		OnboardTextFieldState _state;

		/// <summary>
		/// Set to 1 in SetupView; a new value moves the line only at the next SetFrameSize.
		/// </summary>
		nfloat _lineHeight;

		CGColor _releasedLineColor;

		CGColor _focusedLineColor;

		CGColor _validationErrorLineColor;

		public event PropertyChangedEventHandler PropertyChanged;

		public OnboardSecuredTextField()
		{
			SetupView();
		}

		public OnboardSecuredTextField(CGRect frame):
			base(frame)
		{
			SetupView();
		}

		protected internal OnboardSecuredTextField(IntPtr handle):
			base(handle)
		{
			SetupView();
		}

		public OnboardSecuredTextField(NSCoder coder):
			base(coder)
		{
			SetupView();
		}

		public CGColor ReleasedLineColor
		{
			set
			{
				_releasedLineColor = value;

				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReleasedLineColor)));
			}
		}

		public CGColor FocusedLineColor
		{
			set
			{
				_focusedLineColor = value;

				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FocusedLineColor)));
			}
		}

		public CGColor ValidationErrorLineColor
		{
			set
			{
				_validationErrorLineColor = value;

				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ValidationErrorLineColor)));
			}
		}

		public nfloat LineHeight
		{
			set
			{
				_lineHeight = value;

				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LineHeight)));
			}
		}

		/// <summary>
		/// Write-only; the line is recoloured before listeners hear of the change.
		/// </summary>
		public OnboardTextFieldState State
		{
			set
			{
				_state = value;

				OnEditing();

				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
			}
		}

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);

			if (_line != null)
			{
				// Keeps the line full width with its origin at height minus line height minus 5:
				// with height 30 and line height 1 that is 30 - 1 - 5 = 24.
				_line.Frame = new CGRect(new CGPoint(0, newSize.Height - _lineHeight - 5), new CGSize(newSize.Width, _lineHeight));
			}
		}

		void OnEditing()
		{
			switch (_state)
			{
				case OnboardTextFieldState.Released:
					// Keeps colour 0 and replaces colour 1; with no released colour set, colour 1
					// falls back to colour 0 and the line shows one flat colour.
					_line.Colors = new CGColor[]
						{
							_line.Colors[ 0 ],
							_releasedLineColor ?? _line.Colors[ 0 ]
						};
					break;

				case OnboardTextFieldState.Focused:
					_line.Colors = new CGColor[]
						{
							_line.Colors[ 0 ],
							_focusedLineColor ?? _line.Colors[ 0 ]
						};
					break;

				case OnboardTextFieldState.ValidationError:
					// With no error colour set, the line falls back to colour 0 instead of keeping
					// the previous state's colour.
					_line.Colors = new CGColor[]
						{
							_line.Colors[ 0 ],
							_validationErrorLineColor ?? _line.Colors[ 0 ]
						};
					break;
			}
		}

		void SetupView()
		{
			FocusRingType = NSFocusRingType.None;

			WantsLayer = true;

			_line = new CAGradientLayer();

			// During construction the colour setters have not run yet, so both stops take the
			// background colour and the line blends into the field.
			_line.Colors = new CGColor[]
				{
					BackgroundColor.CGColor,
					_releasedLineColor ?? BackgroundColor.CGColor
				};

			_line.MasksToBounds = true;

			_lineHeight = 1;

			// Placed from the frame at construction; later size changes reposition it through
			// SetFrameSize.
			_line.Frame = new CGRect(new CGPoint(0, Frame.Height - _lineHeight - 5), new CGSize(Frame.Width, _lineHeight));

			Layer.AddSublayer(_line);

			// The delegate holds the field through a weak reference, so the field's own Delegate
			// property does not form a strong cycle back to it.
			Delegate = new OnBoardingTextFieldDelegate(this);
		}

		partial class OnBoardingTextFieldDelegate : NSTextFieldDelegate, IDisposable
		{
			WeakReference<OnboardSecuredTextField> _textFieldReference;

			public OnBoardingTextFieldDelegate(OnboardSecuredTextField textField)
			{
				_textFieldReference = new WeakReference<OnboardSecuredTextField>(textField);
			}

			public override void EditingEnded(NSNotification notification)
			{
				if (_textFieldReference != null && _textFieldReference.TryGetTarget(out OnboardSecuredTextField textField))
				{
					// A validation error survives losing focus; only a text change, which sets
					// Focused, clears it.
					if (textField._state != OnboardTextFieldState.ValidationError)
					{
						textField.State = OnboardTextFieldState.Released;
					}
				}
			}

			public override void Changed(NSNotification notification)
			{
				OnStateChanged();
			}

			/// <summary>
			/// Typing means the field is being edited, so it shows the focused line, which also
			/// clears a validation error.
			/// </summary>
			void OnStateChanged()
			{
				if (_textFieldReference != null && _textFieldReference.TryGetTarget(out OnboardSecuredTextField textField))
				{
					textField.State = OnboardTextFieldState.Focused;
				}
			}

			void IDisposable.Dispose()
			{
				if (_textFieldReference != null)
				{
					// With the reference cleared, both handlers fail their null check and do
					// nothing on later notifications.
					_textFieldReference.SetTarget(null);
					_textFieldReference = null;
				}
			}
		}
	}
}
