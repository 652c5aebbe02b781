/*
 * Serilog sink that renders each event with the supplied formatter into a string and passes it to
 * NSLogHelper.NSLog. NSLogHelper also declares Foundation's NSLog entry point through P/Invoke.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;

namespace Wellevia.ClientApp.Mac.Logger
{
    internal class NSLogSink : ILogEventSink
    {
        private readonly ITextFormatter _textFormatter;

        public NSLogSink(ITextFormatter textFormatter)
        {
            this._textFormatter = textFormatter;
        }

        public void Emit(LogEvent logEvent)
        {
            // Every exception, including the one for a null event, is swallowed, so Emit never
            // throws back into Serilog's pipeline.
            try
            {
                if (logEvent == null)
                {
                    throw new ArgumentNullException(nameof(logEvent));
                }

                var renderSpace = new StringWriter();
                // The formatter decides the whole text of the entry; the sink adds nothing of its
                // own.
                this._textFormatter.Format(logEvent, renderSpace);

                NSLogHelper.NSLog(renderSpace.ToString());

                renderSpace.Dispose();

            }
            catch
            {
            }
        }
    }

    public static class NSLogHelper
    {
        /// <summary>
        /// Binds the native NSLog of the Foundation framework, taking a format pointer and a string
        /// marshalled as a C string.
        /// </summary>
        [DllImport("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint = "NSLog")]
        static extern void NSLog(nint format, [MarshalAs(UnmanagedType.LPStr)] string s);

        public static void NSLog(string format, params object[] args)
        {
        }
    }
}
