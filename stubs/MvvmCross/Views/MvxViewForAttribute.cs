// Stand-in for MvvmCross (not served): names the view model a view shows, for a view whose name
// does not follow its view model's.
using System;

namespace MvvmCross.Views
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxViewForAttribute : Attribute
    {
        public MvxViewForAttribute(Type viewModel)
        {
            ViewModel = viewModel;
        }

        public Type ViewModel { get; }
    }
}
