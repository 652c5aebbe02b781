// Stand-in for MvvmCross (not served): property change notification with the raise helpers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        void RaisePropertyChanged<T>(Expression<Func<T>> property);

        void RaisePropertyChanged([CallerMemberName] string whichProperty = "");
    }
}
