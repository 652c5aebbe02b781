// Stand-in for MvvmCross (not served): thrown when the container cannot resolve or construct a type.
using System;

namespace MvvmCross.IoC
{
    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
