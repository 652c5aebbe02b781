// Stand-in for MvvmCross (not served): saved view model state as string pairs.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }
}
