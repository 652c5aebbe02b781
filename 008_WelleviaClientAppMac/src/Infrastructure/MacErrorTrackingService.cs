using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Infrastructure;
using Microsoft.AppCenter.Crashes;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class MacErrorTrackingService : ErrorTrackingServiceBase<ErrorAttachmentLog>, IErrorTrackingService
    {        
        /// <summary>
        /// User identity and error reports are accepted and ignored on this platform.
        /// </summary>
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
