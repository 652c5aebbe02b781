/*
 * Opens a URI by running the macOS open command with the URI as its only argument, then waits
 * until that command's output ends.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class WebBrowserService : IWebBrowserService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenUri(string uri)
        {
            string commandLine = "open";
            Process proc = new Process();
            proc.StartInfo.FileName = commandLine;
            // The URI is wrapped in double quotes, with backslashes and quotes escaped, so spaces
            // or quotes in it keep it one argument. A null URI runs open with no arguments.
            proc.StartInfo.Arguments = uri == null ? null : "\"" + uri.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.Start();
            // Reading the redirected output to its end blocks the caller until open closes its
            // output.
            proc.StandardOutput.ReadToEnd();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebBrowserService()
        {
        }
    }
}
