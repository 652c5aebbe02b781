/*
 * Gives the shared error-tracking base class its attachment type: each log buffer it is handed
 * becomes an App Center crash attachment of MIME type text/plain, with the log string as its file
 * name. The base class is built with the log crawler passed in.
 */
using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Infrastructure;
using Microsoft.AppCenter.Crashes;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class MacErrorTrackingService : ErrorTrackingServiceBase<ErrorAttachmentLog>, IErrorTrackingService
    {
        public MacErrorTrackingService(ILogCrawler logCrawler) : base(logCrawler)
        {
        }

        /// <summary>
        /// A log file attached to a crash report.
        /// </summary>
        protected override ErrorAttachmentLog CreateAttachment(byte[] buffer, string log)
            => ErrorAttachmentLog.AttachmentWithBinary(buffer, log, "text/plain");

        public void SetUserId(string userId)
        {
        }

        public void ResetUserId()
        {
        }
      
        public void TrackError(Exception ex, IDictionary<string, string> parameters = null)
        {
            
        }       
    }
}
