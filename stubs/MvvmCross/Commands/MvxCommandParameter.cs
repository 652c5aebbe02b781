// Stand-in for MvvmCross (not served): turns the untyped ICommand parameter into the command's type.
using System;

namespace MvvmCross.Commands
{
    internal static class MvxCommandParameter
    {
        public static T Convert<T>(object parameter)
        {
            if (parameter == null || parameter is T)
                return parameter == null ? default(T) : (T)parameter;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
                return (T)Enum.Parse(target, parameter.ToString());
            return (T)System.Convert.ChangeType(parameter, target);
        }
    }
}
