// Stand-in for FFImageLoading (not served): the logger the image loader writes its messages to.
using System;

namespace FFImageLoading.Helpers
{
    public interface IMiniLogger
    {
        void Debug(string message);

        void Error(string errorMessage);

        void Error(string errorMessage, Exception ex);
    }
}
