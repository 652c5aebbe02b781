// Stand-in for MvvmCross (not served): hands out named logs.
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor<T>();

        IMvxLog GetLogFor(Type type);

        IMvxLog GetLogFor(string name);
    }
}
