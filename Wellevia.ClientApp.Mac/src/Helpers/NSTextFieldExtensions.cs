/*
 * Extensions for NSTextField. One sizes a label to its text. The other strips non-digits on every
 * Changed event and returns a disposable that detaches that handler again.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers {

	public static class NSTextFieldExtensions {
		/// <summary>
		/// Sizes the label to its text and draws it again.
		/// </summary>
		public static void TintAndResize(this NSTextField textField)
		{
			textField.SizeToFit();
			textField.NeedsDisplay = true;
		}

		public static IDisposable FilterDigits(this NSTextField textField)
		{            
			try
			{
				void filterDigits(object sender, EventArgs e)
				{
					// Rebuilds the text from its digits alone, with null read as empty; typing
					// "a1b2" leaves "12".
					textField.StringValue = string.Concat((textField.StringValue ?? "")
														  .Where(Char.IsDigit));
				}

				textField.Changed += filterDigits;

				// Removes the same local-function delegate that was added, which is what lets the
				// handler come off.
				return new DisposeAction(() => { textField.Changed -= filterDigits; });
			}
			catch
			{
				return new DisposeAction((() => { return;}));
			}
		}

		/// <summary>
		/// Swaps the action out under the lock before running it, so a later Dispose finds null and
		/// does nothing.
		/// </summary>
		class DisposeAction : IDisposable {
			readonly object _lockObject = new object();
			bool _disposed;
			Action _unsubscribeAction;

			public DisposeAction(Action unsubscribeAction) {
				this._unsubscribeAction = unsubscribeAction;
			}

			public void Dispose() {
				lock (this._lockObject) {
					if (!this._disposed) {
						var unsubscribeAction = this._unsubscribeAction;

						this._unsubscribeAction = null;

						unsubscribeAction?.Invoke();
					}
				}
			}
		}

	}
}
