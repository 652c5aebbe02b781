// Stand-in for MvvmCross (not served): runs actions on the UI thread of the host.
using System;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }
}
