// Stand-in for MvvmCross (not served): base of the notifying objects; raises PropertyChanged on the
// calling thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : IMvxNotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var member = property.Body as MemberExpression
                ?? throw new ArgumentException("The expression must name a property", nameof(property));
            RaisePropertyChanged(member.Member.Name);
        }

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            PropertyChanged?.Invoke(this, changedArgs);
        }

        /// <summary>Tells listeners that every property may have changed (empty property name).</summary>
        public void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>Stores the value and raises PropertyChanged when it differs; returns whether it did.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// As above; with <paramref name="force"/> it also raises when the value is unchanged.
        /// <paramref name="afterChange"/> runs after a raise.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action afterChange, bool force, [CallerMemberName] string propertyName = null)
        {
            var changed = !EqualityComparer<T>.Default.Equals(storage, value);
            if (!changed && !force)
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            afterChange?.Invoke();
            return changed;
        }
    }
}
