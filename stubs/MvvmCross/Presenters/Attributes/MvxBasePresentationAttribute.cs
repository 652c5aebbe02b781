// Stand-in for MvvmCross (not served): base of the attributes that tell the presenter how to show
// a view (the platform's attributes derive from it).
using System;

namespace MvvmCross.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class MvxBasePresentationAttribute : Attribute
    {
        /// <summary>The view model the view is shown for, when the view doesn't say it by its type.</summary>
        public Type ViewModelType { get; set; }

        public Type ViewType { get; set; }
    }
}
