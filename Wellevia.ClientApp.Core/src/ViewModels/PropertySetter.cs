using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Fluent setter returned by BaseViewModel.Set(): runs the setter's body when every When
    /// condition holds, then raises PropertyChanged for the property.
    /// </summary>
    public class PropertySetter
    {
        private readonly MvxNotifyPropertyChanged _owner;
        private readonly string _propertyName;
        private readonly List<Func<bool>> _conditions = new List<Func<bool>>();

        public PropertySetter(MvxNotifyPropertyChanged owner, string propertyName)
        {
            _owner = owner;
            _propertyName = propertyName;
        }

        public PropertySetter When(Func<bool> condition)
        {
            _conditions.Add(condition);
            return this;
        }

        public void Then(Action action)
        {
            Action(x => action());
        }

        /// <summary>
        /// The action gets the name of the property being set.
        /// </summary>
        public void Action(Action<string> action)
        {
            if (!_conditions.All(condition => condition()))
            {
                return;
            }

            action(_propertyName);
            _owner.RaisePropertyChanged(_propertyName);
        }
    }
}
